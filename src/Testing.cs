/*
 * Supplies fixed thirteen-value hands as integer lists for exercising the QuetBai scanners. Each
 * method builds a fresh list and shares no state, so a caller such as QuetBai.Scan can sort it and
 * strip matched values without affecting later calls. The scanners group values by value / 4 and
 * handle values above 47 apart from the rest, so each fixture below is described by those groups.
 * Several fixtures add values out of ascending order, so a sort must run before the list reaches
 * the grouping loops.
 */
using System.Collections.Generic;
using UnityEngine;
using TienLen;
public class Testing
{
    /// <summary>
    /// One value in each group 0 through 12, every value a multiple of 4. Only 48 is above 47, and
    /// QuetDay skips it, so Scan records a twelve-group straight over groups 0–11 (Type 14) and
    /// leaves 48 behind.
    /// </summary>
    public static List<int> TestRongCuon()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(0);
        danhSachQuanBai.Add(4);
        danhSachQuanBai.Add(8);
        danhSachQuanBai.Add(12);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(20);
        danhSachQuanBai.Add(24);
        danhSachQuanBai.Add(28);
        danhSachQuanBai.Add(32);
        danhSachQuanBai.Add(36);
        danhSachQuanBai.Add(40);
        danhSachQuanBai.Add(44);
        danhSachQuanBai.Add(48);
        return danhSachQuanBai;

    }
    /// <summary>
    /// Same groups as TestRongCuon, but the group-1 value is 6 instead of 4, so the values no
    /// longer share one remainder mod 4 while the group sequence is unchanged.
    /// </summary>
    public static List<int> TestSanhRong()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(0);
        danhSachQuanBai.Add(6);
        danhSachQuanBai.Add(8);
        danhSachQuanBai.Add(12);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(20);
        danhSachQuanBai.Add(24);
        danhSachQuanBai.Add(28);
        danhSachQuanBai.Add(32);
        danhSachQuanBai.Add(36);
        danhSachQuanBai.Add(40);
        danhSachQuanBai.Add(44);
        danhSachQuanBai.Add(48);
        return danhSachQuanBai;

    }
    /// <summary>
    /// Groups 0 to 10 hold one value each and group 11 is absent. 51 and 48 share group 12, so
    /// QuetDay finds an eleven-group straight (Type 13) from 0 to 40 and skips both high values.
    /// </summary>
    public static List<int> TestSanhToiGia_Doi2()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(0);
        danhSachQuanBai.Add(6);
        danhSachQuanBai.Add(8);
        danhSachQuanBai.Add(12);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(20);
        danhSachQuanBai.Add(24);
        danhSachQuanBai.Add(28);
        danhSachQuanBai.Add(32);
        danhSachQuanBai.Add(36);
        danhSachQuanBai.Add(40);
        danhSachQuanBai.Add(51);
        danhSachQuanBai.Add(48);
        return danhSachQuanBai;

    }
    /// <summary>
    /// Pairs sit in groups 0, 2, 4, 6, 8 and 10 (0/2, 8/9, 16/19, 24/26, 32/35, 40/42), plus 44 in
    /// group 11. The pair groups are two apart, so QuetDoiThong never sees an x == 1 step and no
    /// chain forms.
    /// </summary>
    public static List<int> TestLucPheBon()
    {

        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(0);
        danhSachQuanBai.Add(2);
        danhSachQuanBai.Add(8);
        danhSachQuanBai.Add(9);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(19);
        danhSachQuanBai.Add(24);
        danhSachQuanBai.Add(26);
        danhSachQuanBai.Add(32);
        danhSachQuanBai.Add(35);
        danhSachQuanBai.Add(40);
        danhSachQuanBai.Add(44);
        danhSachQuanBai.Add(42);
        return danhSachQuanBai;

    }
    /// <summary>
    /// After sorting, the first ten values are pairs in consecutive groups 0 to 4, which
    /// QuetDoiThong(5) collects as one Type 17 chain. 40, 44 and 48 are left as singles in groups
    /// 10, 11 and 12.
    /// </summary>
    public static List<int> Test5DoiThong()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(0);
        danhSachQuanBai.Add(1);
        danhSachQuanBai.Add(4);
        danhSachQuanBai.Add(5);
        danhSachQuanBai.Add(8);
        danhSachQuanBai.Add(9);
        danhSachQuanBai.Add(12);
        danhSachQuanBai.Add(13);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(17);
        danhSachQuanBai.Add(40);
        danhSachQuanBai.Add(44);
        danhSachQuanBai.Add(48);


        return danhSachQuanBai;

    }
    /// <summary>
    /// Four values in group 0 (0–3), three in group 4 (16–18), a pair in group 8 (32, 35), and
    /// singles 26, 40, 44 and 51; only 51 is above 47.
    /// </summary>
    public static List<int> TestTuQuy3()
    {

        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(0);
        danhSachQuanBai.Add(1);
        danhSachQuanBai.Add(2);
        danhSachQuanBai.Add(3);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(17);
        danhSachQuanBai.Add(18);
        danhSachQuanBai.Add(26);
        danhSachQuanBai.Add(32);
        danhSachQuanBai.Add(35);
        danhSachQuanBai.Add(40);
        danhSachQuanBai.Add(44);
        danhSachQuanBai.Add(51);

        return danhSachQuanBai;

    }
    /// <summary>
    /// Four values in group 1 (4–7), 0 alone in group 0, pairs in groups 4 (17, 18) and 8 (32, 35),
    /// and singles 26, 40, 44 and 51.
    /// </summary>
    public static List<int> TestTuQuy4()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(0);
        danhSachQuanBai.Add(4);
        danhSachQuanBai.Add(5);
        danhSachQuanBai.Add(6);
        danhSachQuanBai.Add(7);
        danhSachQuanBai.Add(17);
        danhSachQuanBai.Add(18);
        danhSachQuanBai.Add(26);
        danhSachQuanBai.Add(32);
        danhSachQuanBai.Add(35);
        danhSachQuanBai.Add(40);
        danhSachQuanBai.Add(44);
        danhSachQuanBai.Add(51);

        return danhSachQuanBai;
    }



    /// <summary>
    /// Sorted groups are 0, 1, 2, 2, 3, 4, 4, 5, 6, 8, 10, 11, 12: a run over groups 0–6 with
    /// groups 2 and 4 doubled, then 8 and 10–12 after gaps. The pairs 16/17 and 25/20 are added out
    /// of order.
    /// </summary>
    public static List<int> Test3Thung()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(0);
        danhSachQuanBai.Add(5);
        danhSachQuanBai.Add(8);
        danhSachQuanBai.Add(9);
        danhSachQuanBai.Add(12);
        danhSachQuanBai.Add(17);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(25);
        danhSachQuanBai.Add(20);
        danhSachQuanBai.Add(33);
        danhSachQuanBai.Add(40);
        danhSachQuanBai.Add(44);
        danhSachQuanBai.Add(48);

        return danhSachQuanBai;

    }

    /// <summary>
    /// Scan's QuetDay(8) takes 0, 5, 10, 13, 16, 20, 25, 30 as an eight-group straight of Type 10,
    /// passing over 14 and 18, which double groups 3 and 4. That leaves 14, 18, 40, 44 and 48,
    /// which form no run of three.
    /// </summary>
    public static List<int> Test3Sanh()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(0);
        danhSachQuanBai.Add(5);
        danhSachQuanBai.Add(10);
        danhSachQuanBai.Add(13);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(14);
        danhSachQuanBai.Add(18);
        danhSachQuanBai.Add(20);
        danhSachQuanBai.Add(25);
        danhSachQuanBai.Add(30);
        danhSachQuanBai.Add(40);
        danhSachQuanBai.Add(44);
        danhSachQuanBai.Add(48);

        return danhSachQuanBai;
    }
    /// <summary>
    /// Groups 3 to 6 each hold two values, so Scan's QuetDoiThong(4) takes 13, 14, 16, 18, 20, 23,
    /// 25, 26 as a Type 16 chain before any straight is tried. The leftover 30, 32, 36 then form a
    /// Type 5 straight, and 6 and 10 remain.
    /// </summary>
    public static List<int> Test2Sanh()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(25);
        danhSachQuanBai.Add(6);
        danhSachQuanBai.Add(10);
        danhSachQuanBai.Add(13);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(14);
        danhSachQuanBai.Add(18);
        danhSachQuanBai.Add(20);
        danhSachQuanBai.Add(23);
        danhSachQuanBai.Add(26);
        danhSachQuanBai.Add(30);
        danhSachQuanBai.Add(32);
        danhSachQuanBai.Add(36);

        return danhSachQuanBai;

    }
    /// <summary>
    /// Sorted groups are 1–6 (3 and 4 doubled), a gap at 7, then 8–12. Scan takes 6, 10, 13, 16,
    /// 20, 25 as a Type 8 straight and then 35, 38, 42, 44 as a Type 6 straight, skipping 48.
    /// </summary>
    public static List<int> TestSanhAt_H()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(25);
        danhSachQuanBai.Add(6);
        danhSachQuanBai.Add(10);
        danhSachQuanBai.Add(13);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(14);
        danhSachQuanBai.Add(18);
        danhSachQuanBai.Add(20);
        danhSachQuanBai.Add(35);
        danhSachQuanBai.Add(38);
        danhSachQuanBai.Add(42);
        danhSachQuanBai.Add(44);
        danhSachQuanBai.Add(48);
        return danhSachQuanBai;


    }
    /// <summary>
    /// The first value, 48, is added out of order. Scan's QuetDay(10) takes 2, 6, 9, 12, 16, 20,
    /// 26, 30, 32, 36 as a ten-group straight of Type 12, leaving 18, 23 and 48.
    /// </summary>
    public static List<int> TestSanhAt_L()
    {
        List<int> danhSachQuanBai = new List<int>();
        danhSachQuanBai.Add(48);
        danhSachQuanBai.Add(2);
        danhSachQuanBai.Add(6);
        danhSachQuanBai.Add(9);
        danhSachQuanBai.Add(16);
        danhSachQuanBai.Add(12);
        danhSachQuanBai.Add(18);
        danhSachQuanBai.Add(20);
        danhSachQuanBai.Add(23);
        danhSachQuanBai.Add(26);
        danhSachQuanBai.Add(30);
        danhSachQuanBai.Add(32);
        danhSachQuanBai.Add(36);
        return danhSachQuanBai;

    }
}
