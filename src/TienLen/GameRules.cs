/*
 * Checks play legality for cards stored as ints where card / 4 is the rank and card % 4 the suit,
 * as GetName reads them, so cards above 47 have rank '2'. KiemTraBaiHopLe maps a selection to a
 * type code (1–4 for one to four cards of a rank, 5–14 for straights of 3–12 cards, 15 and up for
 * runs of pairs), and SoSanh and KiemTraHang judge plays by that code and the top card. XepBai
 * orders a hand by grouping it with QuetBai.Scan, and CheckKetThuc reads a ranking dictionary to
 * decide whether the game ends.
 */
namespace TienLen
{
    //Lớp static kiểm tra luật của game: xem có đánh đc k, có thể chặt k...
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public static class GameRules
    {
        /// <summary>
        /// So sánh bài h1 với h2, h1 có bài lớn hơn k
        /// </summary>
        /// <param name="h1"></param>
        /// <param name="h2"></param>
        /// <returns></returns>
        public static bool SoSanh(HitCard h1, HitCard h2)
        {
            // A null h2 means there is nothing to beat, so any play is accepted.
            if (h2 == null)
                return true;
            //Khác kiểu thì chỉ có chặt
            if (h1.Type != h2.Type)
            {
                //1 heo, 2 đôi heo, 15 ba đôi thông
                if (h2.Type == CardType.LA && h2.MaxCard > 47)
                {
                    // Heo thua tứ quý, 3 đôi thông
                    if (h1.Type == CardType.TU_QUY || h1.Type >= 15)
                    {
                        // Example: h2 is a single topped by 50, a '2', and h1 is a type 15 run of
                        // three pairs; the types differ, this branch matches and h1 wins.
                        return true;
                    }
                }
                if (h2.Type == CardType.DOI && h2.MaxCard > 47)
                {
                    //Đôi heo thua tứ quý, 4 đôi thông
                    if (h1.Type == CardType.TU_QUY || h1.Type >= 16)
                    {
                        return true;
                    }
                }
                if (h2.Type == 15)
                {
                    //3 đôi thông thua tứ quý, 4 đôi thông
                    if (h1.Type == CardType.TU_QUY || h1.Type >= 16)
                    {
                        return true;
                    }
                }
                // A type 4 set falls only to runs of four or more pairs, and a type 16 run only to
                // type 17; every other type mismatch reaches the false below, so a pair never
                // answers a single.
                if (h2.Type == CardType.TU_QUY && h1.Type >= 16)
                {
                    return true;
                }
                if (h2.Type == 16 && h1.Type == 17)
                {
                    return true;
                }
                return false;
            }
            // Cùng kiểu
            // Lưu ý sảnh phải cùng 1 loại gồm bao nhiêu lá
            if (h1.MaxCard > h2.MaxCard)
            {
                // Straight and pair-run codes include the card count, so equal types already have
                // equal length and only MaxCard decides, suit included: a pair topped by 27 beats
                // one topped by 26 though both have rank 6. Equal MaxCard loses.
                return true;
            }

            return false;
        }

        public static int KiemTraBaiHopLe(List<int> baiChon)
        {
            // A selection longer than 13 cards throws IndexOutOfRangeException in the copy loop.
            int[] mangBai = new int[13];
            // Sorts the caller's list in place; the rank checks below need ascending order.
            baiChon.Sort();//Trường hợp này dùng sort đc vì đang ở check manual, bài xếp sẵn luôn từ bé đến lớn, k sợ bị sort nhiễu
            int n = baiChon.Count;
            if (n == 1)
                return CardType.LA;

            for (int i = 0; i < n; i++)
            {
                mangBai[i] = baiChon[i];
            }
            //Đôi
            if (n == 2)
            {
                if (mangBai[0] / 4 == mangBai[1] / 4)
                    return CardType.DOI;
                return 0;
            }
            //Khập
            if (n == 3)
            {
                // Three cards of mixed ranks are not rejected here but fall through to the
                // straight check; only two cards return 0 at once.
                if (mangBai[0] / 4 == mangBai[1] / 4 && mangBai[1] / 4 == mangBai[2] / 4)
                    return CardType.SAM;
            }
            //Tứ quý
            if (n == 4)
            {
                if (mangBai[0] / 4 == mangBai[1] / 4 && mangBai[1] / 4 == mangBai[2] / 4 && mangBai[2] / 4 == mangBai[3] / 4)
                    return CardType.TU_QUY;
            }
            //Sảnh và đôi thông không được có heo
            for (int i = 0; i < n; i++)
            {
                // So a card above 47 can only be played as a single or in a set of one rank.
                if (mangBai[i] > 47)
                    return 0;
            }
            //Sảnh rồng từ 3 đến 12 lá
            bool laSanh = true;
            for (int i = 1; i < n; i++)
            {
                // Each rank must be exactly one above the last. Example: 12, 17, 20 have ranks 3,
                // 4, 5, giving 3 + 2 = 5; ranks stop at 11 here, so the longest straight is 12
                // cards, code 14.
                if ((mangBai[i] / 4) - (mangBai[i - 1] / 4) != 1)
                {
                    laSanh = false;
                    break;
                }
            }
            //Nếu là sảnh bình thường
            if (laSanh && n > 0)
            {
                // (n+2) là để tạo chỉ số riêng dễ phân biệt
                return (n + 2);
            }
            //Đôi thông
            if (n >= 6 && n % 2 == 0)
            {
                // Cards must pair up at positions (0,1), (2,3) and so on, with each pair one rank
                // above the last. Example: 0, 1, 4, 5, 8, 9 have ranks 0, 0, 1, 1, 2, 2 and return
                // 6 / 2 + 12 = 15.
                bool laDoiThong = true;
                if (mangBai[0] / 4 != mangBai[1] / 4)
                {
                    laDoiThong = false;
                }
                else
                {
                    for (int i = 2; i < n; i++)
                    {
                        //Check ngược
                        if (i % 2 == 0)
                        {
                            // Only even i are tested and n is even, so i + 1 never passes n - 1.
                            if (mangBai[i] / 4 != mangBai[i + 1] / 4 || mangBai[i] / 4 - mangBai[i - 1] / 4 != 1)
                            {
                                laDoiThong = false;
                                break;
                            }
                        }
                    }
                }
                if (laDoiThong)
                    return (n / 2 + 12);
            }

            return 0;
        }

        /// <summary>
        /// Kiểm tra xem có phải hàng (heo, tứ quý, đôi thông) hay k
        /// </summary>
        /// <param name="hit"></param>
        /// <returns></returns>
        public static bool KiemTraHang(HitCard hit)
        {
            // True for a top card above 47, for type 4, and for runs of three or more pairs.
            if (hit.MaxCard > 47 || hit.Type == CardType.TU_QUY || hit.Type >= 15)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For DemLa and NhatAnTat the game ends once any value equals 1; for TruyenThong it ends once
        /// fewer than two values equal 4 (unranked). Keys are never read.
        /// </summary>
        public static bool CheckKetThuc(KieuChoi kieuChoi, Dictionary<int, int> danhSachXepHang)
        {
            //Nếu là đếm lá hoặc nhất ăn tất thì xem có ai đếm đc quân hk
            if (kieuChoi == KieuChoi.DemLa || kieuChoi == KieuChoi.NhatAnTat)
            {
                foreach (var kt in danhSachXepHang)
                {
                    if (kt.Value == 1)
                    {
                        return true;
                    }
                }
                //Không xài else ở dưới các if nếu muốn dùng 1 đống if liên tục
                return false;
            }
            if (kieuChoi == KieuChoi.TruyenThong)
            {
                int countTq = 0;
                foreach (var kt in danhSachXepHang)
                {
                    if (kt.Value == 4)
                    {
                        countTq++;
                    }
                }
                if (countTq >= 2)
                {
                    return false;
                }
                return true;
            }
            {
                return false;
            }
        }

        public static List<int> XepBaiTangDan(List<int> ds)
        {
            // Sorting a copy leaves the caller's list in its order, unlike KiemTraBaiHopLe.
            List<int> temp = new List<int>(ds);
            temp.Sort();
            return temp;
        }

        public static List<int> XepBai(List<int> ds)
        {
            List<int> temp = new List<int>(ds);
            List<int> newList = new List<int>();
            if (ds == null || ds.Count <= 0)
                return newList;

            // The hand is split into HitCard groups, the groups are ordered with SoSanhHitCard and
            // their cards concatenated, so each group's cards stay together.
            List<HitCard> list = QuetBai.Scan(temp);
            list.Sort(SoSanhHitCard);
            for (int i = 0; i < list.Count; i++)
            {
                newList.AddRange(list[i].ListCard);
            }
            return newList;
        }

        private static int SoSanhHitCard(HitCard x, HitCard y)
        {
            // Groups with a card above 47 are ordered by MaxCard and so land after the rest: a
            // group topped by 50 against one topped by 20 returns 1. Otherwise smaller groups come
            // first.
            if (x.MaxCard > 47 || y.MaxCard > 47)
            {
                if (x.MaxCard > y.MaxCard)
                    return 1;
                return -1;
            }

            if (x.ListCard.Count > y.ListCard.Count)
                return 1;
            if (x.ListCard.Count < y.ListCard.Count)
                return -1;

            return 0;
        }


        public static string GetName(HitCard hitCard)
        {
            int maxCard = hitCard.MaxCard;
            string name = "Kieu: ";

            // Type codes outside 1–17 add no label.
            switch (hitCard.Type)
            {
                case 1:
                    name += " Le - ";
                    break;
                case 2:
                    name += " Doi - ";
                    break;
                case 3:
                    name += " Khap - ";
                    break;
                case 4:
                    name += " Tu Quy - ";
                    break;
                case 5:
                    name += " Day 3 - ";
                    break;
                case 6:
                    name += " Day 4 - ";
                    break;
                case 7:
                    name += " Day 5 - ";
                    break;
                case 8:
                    name += " Day 6 - ";
                    break;
                case 9:
                    name += " Day 7 - ";
                    break;
                case 10:
                    name += " Day 8 - ";
                    break;
                case 11:
                    name += " Day 9 - ";
                    break;
                case 12:
                    name += " Day 10 - ";
                    break;
                case 13:
                    name += " Day 11 - ";
                    break;
                case 14:
                    name += " Day 12 - ";
                    break;
                case 15:
                    name += " 3 Doi Thong - ";
                    break;
                case 16:
                    name += " 4 Doi Thong - ";
                    break;
                case 17:
                    name += " 5 Doi Thong - ";
                    break;
            }
            string flowers = string.Empty;
            switch (maxCard % 4)
            {
                case 0:
                    flowers = "bich";
                    break;
                case 1:
                    flowers = "chuong";
                    break;
                case 2:
                    flowers = "ro";
                    break;
                case 3:
                    flowers = "co";
                    break;
            }

            // Rank numbers 11–15 print as J, Q, K, A and 2. Example: 50 gives suit 50 % 4 = 2,
            // "ro", and number 50 / 4 + 3 = 15, printed as "2 ro".
            int number = (maxCard / 4) + 3;
            switch (number)
            {
                case 11:
                    name += 'J' + " " + flowers;
                    break;
                case 12:
                    name += 'Q' + " " + flowers;
                    break;
                case 13:
                    name += 'K' + " " + flowers;
                    break;
                case 14:
                    name += 'A' + " " + flowers;
                    break;
                case 15:
                    name += '2' + " " + flowers;
                    break;
                default:
                    name += number + " " + flowers;
                    break;
            }
            return name;
        }


        public static string GetName(int MaxCard)
        {
            // Same rank and suit text as the HitCard overload, without the type prefix.
            string name = string.Empty;
            string flowers = string.Empty;
            switch (MaxCard % 4)
            {
                case 0:
                    flowers = "bich";
                    break;
                case 1:
                    flowers = "chuong";
                    break;
                case 2:
                    flowers = "ro";
                    break;
                case 3:
                    flowers = "co";
                    break;
            }

            int number = (MaxCard / 4) + 3;
            switch (number)
            {
                case 11:
                    name += 'J' + " " + flowers;
                    break;
                case 12:
                    name += 'Q' + " " + flowers;
                    break;
                case 13:
                    name += 'K' + " " + flowers;
                    break;
                case 14:
                    name += 'A' + " " + flowers;
                    break;
                case 15:
                    name += '2' + " " + flowers;
                    break;
                default:
                    name += number + " " + flowers;
                    break;
            }
            return name;
        }

        #region Apply Logic Turn
        private static int GetPrevTurn(int luotHienTai, ThongSoVanBai thongSoVanBai)
        {
            // C# % keeps the sign of the left operand, so the added count keeps the result in
            // range: with 4 players, turn 0 gives (0 + 4 - 1) % 4 = 3 instead of -1.
            int s = thongSoVanBai.SoNguoiChoi;
            //Phải cộng thêm số người chơi vào nếu luotHientai là 0
            return (luotHienTai + s - 1) % s;
        }

        private static int GetNextTurn(int luotHienTai, ThongSoVanBai thongSoVanBai)
        {
            int s = thongSoVanBai.SoNguoiChoi;
            // Wraps after the last seat: turn 3 of 4 gives 0. A player count of 0 throws
            // DivideByZeroException here and in GetPrevTurn.
            return (luotHienTai + 1) % s;
        }
        #endregion Apply Logic Turn
    } 
}
