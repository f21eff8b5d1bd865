/*
 * Finds playable groups in a hand of integer card values, where two values are in the same group
 * when value / 4 is equal, and values above 47 get separate treatment. The Scan overloads and
 * QuetBaiThoi run the scanners in priority order on one sorted list. Each scanner removes the
 * values it claims through RemoveDanhSach, so later scanners see only leftovers and the caller's
 * list is changed. ScanAll instead gives each scanner a fresh copy to collect overlapping
 * candidates, and QuetBaiPlayerMuonDanh matches a player's selection against such candidates. A
 * HitCard Type encodes shape: set or heo size, 2 + length for straights, and pair count + 12 for
 * pair chains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TienLen;
using System.Linq;
using System;

namespace TienLen
{
    public class QuetBai
    {
        /// <summary>
        /// Quét những bài có thể đánh được theo thứ tự ưu tiên : 
        ///                                                  Năm đôi thông
        ///                                                  Bốn đôi thông
        ///                                                  Tứ quý
        ///                                                  Ba đôi thông
        ///                                                  Sảnh
        ///                                                  Sám cô
        ///                                                  Đôi
        ///                                                  Bài lẻ
        ///                                                  Heo
        /// </summary>
        public static List<HitCard> Scan(List<int> danhSachQuanBai)
        {
            // An empty hand gives null rather than an empty list, so callers such as QuetBaiThoi
            // must handle null.
            if (danhSachQuanBai.Count < 1)
                return null;
            List<HitCard> danhSachHitCard = new List<HitCard>();
            // Sorting puts same-group values side by side and values above 47 at the end, and the
            // window and chain scans below rely on that adjacency. This sorts the caller's own
            // list.
            danhSachQuanBai.Sort();
            // Order matters because each scanner removes what it claims: chains of five and four
            // pairs and CardType.TU_QUY sets get first pick before three-pair chains, straights
            // and smaller sets.
            danhSachHitCard.AddRange(QuetDoiThong(5, ref danhSachQuanBai));
            danhSachHitCard.AddRange(QuetDoiThong(4, ref danhSachQuanBai));
            danhSachHitCard.AddRange(QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
            danhSachHitCard.AddRange(QuetDoiThong(3, ref danhSachQuanBai));
            // Straights are tried from twelve groups down to three, so the longest run takes its
            // values before shorter runs can split it.
            for (int i = 12; i >= 3; i--)
            {
                danhSachHitCard.AddRange(QuetDay(i, ref danhSachQuanBai));
            }
            danhSachHitCard.AddRange(QuetKhap(CardType.SAM, ref danhSachQuanBai));
            danhSachHitCard.AddRange(QuetKhap(CardType.DOI, ref danhSachQuanBai));
            danhSachHitCard.AddRange(QuetKhap(CardType.LA, ref danhSachQuanBai));
            // QuetKhap does not skip values above 47, so heo values already taken as sets or
            // singles above never reach QuetHeo.
            danhSachHitCard.AddRange(QuetHeo(ref danhSachQuanBai));
            return danhSachHitCard;
        }
        /// <summary>
        /// Returns only groups shaped like lastCard, plus extra set and chain scans for certain
        /// lastCard shapes. Card values are not compared with lastCard here.
        /// </summary>
        public static List<HitCard> Scan(List<int> danhSachQuanBai, HitCard lastCard)
        {
            if (danhSachQuanBai.Count < 1)
                return null;
            // With no lastCard the full priority scan is used.
            if (lastCard == null)
                return Scan(danhSachQuanBai);
            List<HitCard> danhSachHitCard = new List<HitCard>();
            danhSachQuanBai.Sort();
            // Type decodes by range: up to CardType.TU_QUY it is a set size, up to 14 a straight
            // of Type − 2 groups (Type 10 gives eight groups), and up to 18 a chain of Type − 12
            // pairs (Type 16 gives four pairs). Higher types add nothing here.
            if (lastCard.Type <= CardType.TU_QUY)
                danhSachHitCard.AddRange(QuetKhap(lastCard.Type, ref danhSachQuanBai));
            else if (lastCard.Type <= 14)
                danhSachHitCard.AddRange(QuetDay(lastCard.Type - 2, ref danhSachQuanBai));
            else if (lastCard.Type <= 18)
                danhSachHitCard.AddRange(QuetDoiThong(lastCard.Type - 12, ref danhSachQuanBai));
            // A single whose MaxCard is above 47 also opens CardType.TU_QUY sets and chains of
            // three to five pairs. These scan the list already reduced by the shape scan above.
            if (lastCard.Type == CardType.LA && lastCard.MaxCard > 47)
            {
                danhSachHitCard.AddRange(QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
                danhSachHitCard.AddRange(QuetDoiThong(3, ref danhSachQuanBai));
                danhSachHitCard.AddRange(QuetDoiThong(4, ref danhSachQuanBai));
                danhSachHitCard.AddRange(QuetDoiThong(5, ref danhSachQuanBai));
            }
            // Type 15 is a three-pair chain (3 + 12). It and a pair whose MaxCard is above 47 open
            // CardType.TU_QUY sets and chains of four and five pairs.
            if ((lastCard.Type == CardType.DOI && lastCard.MaxCard > 47) || lastCard.Type == 15)

            {
                danhSachHitCard.AddRange(QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
                danhSachHitCard.AddRange(QuetDoiThong(4, ref danhSachQuanBai));
                danhSachHitCard.AddRange(QuetDoiThong(5, ref danhSachQuanBai));
            }
            return danhSachHitCard;
        }

        /// <summary>
        /// Lists candidates with overlaps allowed. Each scanner gets a fresh copy of the list
        /// XepBaiTangDan returns, so one value can appear in several results and removals never
        /// carry over between scanners.
        /// </summary>
        public static List<HitCard> ScanAll(List<int> danhSachQuanBai)
        {
            if (danhSachQuanBai.Count < 1)
                return null;
            List<HitCard> danhSachHitCard = new List<HitCard>();
            List<int> tempList = new List<int>();

            danhSachQuanBai = GameRules.XepBaiTangDan(danhSachQuanBai);
            tempList.AddRange(danhSachQuanBai);
            danhSachHitCard.AddRange(QuetDoiThong(5, ref tempList));

            tempList.Clear();
            tempList.AddRange(danhSachQuanBai);
            danhSachHitCard.AddRange(QuetDoiThong(4, ref tempList));

            tempList.Clear();
            tempList.AddRange(danhSachQuanBai);
            danhSachHitCard.AddRange(QuetDoiThong(3, ref tempList));

            tempList.Clear();
            tempList.AddRange(danhSachQuanBai);
            // QuetAllDay reports a run from every start value for each length, so a long run
            // yields many nested shorter runs.
            for (int i = 12; i >= 3; i--)
            {
                tempList.Clear();
                tempList.AddRange(danhSachQuanBai);
                danhSachHitCard.AddRange(QuetAllDay(i, ref tempList));
            }

            // Set sizes 4 down to 1 go through QuetAllKhap, which reports every matching window:
            // three values of one group give two overlapping pairs.
            for (int i = 4; i >= 1; i--)
            {
                tempList.Clear();
                tempList.AddRange(danhSachQuanBai);
                danhSachHitCard.AddRange(QuetAllKhap(i, ref tempList));
            }
            return danhSachHitCard;
        }

        /// <summary>
        /// &amp;&amp; binds before ||, so this is (MaxCard above 47 and Type below CardType.SAM) or
        /// a CardType.TU_QUY set or any Type above 14. The last case covers every chain
        /// QuetDoiThong builds (Types 15 to 17).
        /// </summary>
        public static bool KiemTraHang(HitCard hitCard)
        {
            if (hitCard.MaxCard > 47 && hitCard.Type < CardType.SAM || hitCard.Type == CardType.TU_QUY || hitCard.Type > 14)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Expands the player's selection into a full group. Candidates are built from the hand,
        /// filtered to those that contain every selected value and pass GameRules.SoSanh against
        /// lastCard, and the chosen candidate's cards are returned. If none qualifies, the sorted
        /// selection comes back unchanged.
        /// </summary>
        public static List<int> QuetBaiPlayerMuonDanh(List<int> danhSachBaiPlayer, List<int> baiPlayerChon, HitCard lastCard)
        {
            List<int> baiSeDanh = new List<int>();
            // Sorting in place makes baiPlayerChon[0] the lowest selected value, which the
            // tie-break below compares with each candidate's first card.
            baiPlayerChon.Sort();
            baiSeDanh.AddRange(baiPlayerChon);
            List<HitCard> cacNhomCoTheDanh = new List<HitCard>();
            if (lastCard == null)
            {
                // With no lastCard, a single selected value is returned as is, and larger
                // selections are matched against ScanAll's overlapping candidates.
                if (baiPlayerChon.Count > 1)
                    cacNhomCoTheDanh = ScanAll(danhSachBaiPlayer);
                else
                    return baiSeDanh;
            }
            else
            {
                int loaiBai = lastCard.Type;
                List<int> deck = GameRules.XepBaiTangDan(danhSachBaiPlayer);
                // Types below CardType.LA or above 18 are not decoded, so the selection is
                // returned unchanged.
                if (loaiBai < CardType.LA || loaiBai > 18)
                {
                    return baiSeDanh;
                }
                else if (KiemTraHang(lastCard))
                {
                    // When lastCard passes KiemTraHang, only four-pair chains, CardType.TU_QUY
                    // sets and three-pair chains are offered. All three scans share deck, so
                    // values taken by an earlier scan are gone for the later ones.
                    cacNhomCoTheDanh.AddRange(QuetDoiThong(4, ref deck));
                    cacNhomCoTheDanh.AddRange(QuetAllKhap(CardType.TU_QUY, ref deck));
                    cacNhomCoTheDanh.AddRange(QuetDoiThong(3, ref deck));
                }
                else if (loaiBai <= CardType.TU_QUY)
                {
                    cacNhomCoTheDanh.AddRange(QuetAllKhap(lastCard.Type, ref deck));
                }
                else if (loaiBai <= 14)
                {
                    // Straight Type is 2 + length, so subtracting 2 gives QuetAllDay the length.
                    cacNhomCoTheDanh.AddRange(QuetAllDay(lastCard.Type - 2, ref deck));
                }
                else if (loaiBai <= 18)
                {
                    cacNhomCoTheDanh.AddRange(QuetDoiThong(lastCard.Type - 12, ref deck));
                }
            }

            // The first qualifying candidate becomes best. A later one replaces it only if it
            // starts with the lowest selected value and either the current best does not, or
            // GameRules.SoSanh(best, item) holds. Example: with selection [9, 13] and qualifying
            // candidates [5, 9, 13] then [9, 13, 17], the second wins because it starts with 9.
            HitCard best = null;
            foreach (var item in cacNhomCoTheDanh)
            {

                if (ContainsAll(item.ListCard, baiPlayerChon))
                {
                    if (GameRules.SoSanh(item, lastCard))
                    {
                        if (best == null)
                            best = item;
                        else
                        {
                            if (item.ListCard[0] == baiPlayerChon[0])
                            {
                                if (best.ListCard[0] != baiPlayerChon[0])
                                {
                                    best = item;
                                }
                                else
                                {
                                    if (GameRules.SoSanh(best, item))
                                    {
                                        best = item;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (best != null)
            {
                baiSeDanh = best.ListCard;
            }
            return baiSeDanh;
        }

        /// <summary>
        /// Runs the priority Scan and keeps the groups that GameRules.KiemTraHang accepts; that is
        /// the GameRules method, not KiemTraHang in this class. Scan sorts and strips the list
        /// passed in, and the null it returns for an empty hand becomes an empty result.
        /// </summary>
        public static List<HitCard> QuetBaiThoi(List<int> danhSachQuanBai)
        {
            List<HitCard> allVariations = Scan(danhSachQuanBai) ?? new List<HitCard>();
            List<HitCard> danhSachThoi = new List<HitCard>();
            foreach (HitCard hitCard in allVariations)
            {
                if (GameRules.KiemTraHang(hitCard))
                {
                    danhSachThoi.Add(hitCard);
                }
            }
            return danhSachThoi;
        }

        /// <summary>
        /// Quét sự xuất hiện của những quân heo.
        /// </summary>
        /// <param name="danhSachQuanBai"></param>
        /// <returns></returns>
        public static List<HitCard> QuetHeo(ref List<int> danhSachQuanBai)
        {
            List<HitCard> danhSachHitCard = new List<HitCard>();

            //Lọc đặc danh sách heo
            List<int> danhSachHeo = danhSachQuanBai.Where(t => t > 47).ToList();
            // All values above 47 still in the list go into one HitCard whose Type is their count;
            // for example, leftovers 48 and 51 give Type 2. With none left, the result is empty.
            if (danhSachHeo.Count > 0)
            {
                foreach (int item in danhSachHeo)
                {
                    danhSachQuanBai.Remove(item);
                }
                danhSachHitCard.Add(new HitCard(danhSachHeo.Count, -1, danhSachHeo));
            }
            RemoveDanhSach(ref danhSachQuanBai, danhSachHitCard);
            return danhSachHitCard;
        }

        /// <summary>
        /// Hàm này quét ra những bài "khập" (lẻ, đôi, sám cô, tứ quý) đang có trong tay.
        /// </summary>
        /// <param name="danhSachQuanBai"></param>
        /// <returns></returns>
        public static IEnumerable<HitCard> QuetKhap(int loaiKhap, ref List<int> danhSachQuanBai)
        {
            // Expects a sorted list. A window of loaiKhap values starting at i is a set when each
            // value shares value / 4 with the first. Example with loaiKhap 2 on [0, 1, 2, 16, 17,
            // 18]: [0, 1] matches, the window at 2 fails, [16, 17] matches, and 2 and 18 remain.
            List<HitCard> danhSachHitCard = new List<HitCard>();
            // The bound gives Count − loaiKhap + 1 windows, and the loop does not run when
            // loaiKhap exceeds Count.
            for (int i = 0; i < danhSachQuanBai.Count - loaiKhap + 1; i++)
            {
                bool isKhap = true;
                for (int k = i + 1; k < i + loaiKhap; k++)
                {
                    if (danhSachQuanBai[i] / 4 != danhSachQuanBai[k] / 4)
                    {
                        isKhap = false;
                        break;
                    }
                }

                if (isKhap == false)
                    continue;

                List<int> tempList = new List<int>();
                for (int j = i; j < i + loaiKhap; j++)
                {
                    tempList.Add(danhSachQuanBai[j]);
                }
                danhSachHitCard.Add(new HitCard(loaiKhap, -1, tempList));

                // Adding Count − 1 here plus the loop's i++ moves to the first value after the
                // window, so sets never overlap.
                i += (tempList.Count - 1);
            }
            RemoveDanhSach(ref danhSachQuanBai, danhSachHitCard);
            return danhSachHitCard;
        }

        public static IEnumerable<HitCard> QuetAllKhap(int loaiKhap, ref List<int> danhSachQuanBai)
        {
            List<HitCard> danhSachHitCard = new List<HitCard>();
            // Uses the same window test as QuetKhap but never jumps past a match, so every
            // matching window is reported: [0, 1, 2] with loaiKhap 2 gives [0, 1] and [1, 2].
            for (int i = 0; i < danhSachQuanBai.Count - loaiKhap + 1; i++)
            {
                bool isKhap = true;
                for (int k = i + 1; k < i + loaiKhap; k++)
                {
                    if (danhSachQuanBai[i] / 4 != danhSachQuanBai[k] / 4)
                    {
                        isKhap = false;
                        break;
                    }
                }

                if (isKhap == false)
                    continue;

                List<int> tempList = new List<int>();
                for (int j = i; j < i + loaiKhap; j++)
                {
                    tempList.Add(danhSachQuanBai[j]);
                }
                danhSachHitCard.Add(new HitCard(loaiKhap, -1, tempList));
            }
            // Every value used by any reported window is removed from the list passed by ref.
            RemoveDanhSach(ref danhSachQuanBai, danhSachHitCard);
            return danhSachHitCard;
        }


        /// <summary>
        /// Quét tất cả bài, không phụ thuộc vào lá bài lớn nhất
        /// </summary>
        /// <param name="loaiDoiThong"></param>
        /// <param name="danhSachQuanBai"></param>
        /// <returns></returns>
        public static IEnumerable<HitCard> QuetDoiThong(int loaiDoiThong, ref List<int> danhSachQuanBai)
        {
            List<HitCard> danhSachHitCard = new List<HitCard>();
            // A list with fewer than two values per pair cannot hold a chain, so the result is
            // empty and the list is untouched.
            if (danhSachQuanBai.Count < loaiDoiThong * 2)
            {
                return danhSachHitCard;
            }
            // Each start value at or below 47 grows a chain. A same-group value completes a pair
            // (x == 0), then a value one group higher opens the next pair (x == 1 with isDuplicate
            // set), and any other step ends the attempt. Extra copies of a group are skipped, not
            // added.
            for (int i = 0; i < danhSachQuanBai.Count - loaiDoiThong * 2 + 1; i++)
            {
                if (danhSachQuanBai[i] <= 47)
                {
                    bool hasChain = false;
                    bool isDuplicate = false;
                    int count = 1;

                    List<int> temp = new List<int>();
                    temp.Add(danhSachQuanBai[i]);
                    for (int j = i + 1; j < danhSachQuanBai.Count; j++)
                    {
                        if (danhSachQuanBai[j] > 47)
                            continue;
                        // x compares with the previous list element rather than the last value in
                        // temp. That works because equal groups are adjacent after sorting, and on
                        // a sorted list the skipped values above 47 all sit at the end.
                        int x = danhSachQuanBai[j] / 4 - danhSachQuanBai[j - 1] / 4;
                        if (x == 0)    //Có gặp bài trùng
                        {
                            if (isDuplicate == false)
                                temp.Add(danhSachQuanBai[j]);
                            isDuplicate = true;     //Cờ đánh dấu cho phép tăng đếm 1 lần khi gặp bài khác
                            // Success is checked only when a pair completes, so the chain must end
                            // on a full pair. Example for loaiDoiThong 3 on [0, 1, 2, 4, 5, 8, 9]:
                            // 2 is skipped as a third copy, and [0, 1, 4, 5, 8, 9] becomes a Type
                            // 15 chain.
                            if (count == loaiDoiThong)
                            {
                                hasChain = true;
                                break;
                            }
                        }
                        else if (x == 1 && isDuplicate != false)    //Gặp bài tăng đếm 1
                        {
                            count += 1;
                            temp.Add(danhSachQuanBai[j]);
                            isDuplicate = false;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (hasChain)
                    {
                        // Type is pair count + 12, so chains of three, four and five pairs give
                        // 15, 16 and 17.
                        danhSachHitCard.Add(new HitCard(loaiDoiThong + 12, -1, temp));
                        i += (temp.Count - 1);
                    }
                }
            }

            RemoveDanhSach(ref danhSachQuanBai, danhSachHitCard);
            return danhSachHitCard;
        }
        public static IEnumerable<HitCard> QuetDay(int loaiDay, ref List<int> danhSachQuanBai)
        {
            List<HitCard> danhSachHitCard = new List<HitCard>();
            // Builds a run from each start value below 48. A value one group higher extends it, a
            // same-group value is passed over so the first copy stays, a value above 47 is
            // skipped, and a larger gap ends the attempt. Reaching loaiDay records a HitCard of
            // Type 2 + loaiDay and stops at exactly that length.
            for (int i = 0; i < danhSachQuanBai.Count - 2; i++)
            {
                if (danhSachQuanBai[i] < 48)
                {
                    int count = 1;
                    List<int> temp = new List<int>();
                    temp.Add(danhSachQuanBai[i]);

                    for (int j = i + 1; j < danhSachQuanBai.Count; j++)
                    {
                        if (danhSachQuanBai[j] >= 48)
                            continue;
                        int x = danhSachQuanBai[j] / 4 - danhSachQuanBai[j - 1] / 4;
                        if (x == 0) //Có gặp 2 bài giống nhau
                        {

                            if (count == loaiDay)
                            {
                                temp.RemoveAt(temp.Count - 1);
                                temp.Add(danhSachQuanBai[j]);
                                danhSachHitCard.RemoveAt(danhSachHitCard.Count - 1);
                                danhSachHitCard.Add(new HitCard(2 + count, -1, temp));
                            }
                        }
                        else if (x == 1) //count++
                        {
                            count += 1;
                            temp.Add(danhSachQuanBai[j]);
                            if (count == loaiDay)
                            {
                                danhSachHitCard.Add(new HitCard(2 + count, -1, temp));
                                break;
                            }
                        }
                        else //thoát quét
                        {
                            break;
                        }
                    }

                    // A failed start moves on by one position; a successful start skips count − 1
                    // positions beyond the loop's own step.
                    if (count != loaiDay)
                        continue;
                    i += count - 1;
                }
            }
            RemoveDanhSach(ref danhSachQuanBai, danhSachHitCard);
            return danhSachHitCard;
        }

        /// <summary>
        /// Works like QuetDay but keeps walking after reaching loaiDay and never skips starts, so
        /// every start value yields its run. Once temp holds loaiDay groups, a following value in
        /// the same last group replaces temp's last value and adds another HitCard. For example,
        /// loaiDay 3 on [0, 4, 8, 9] lets 9 replace 8 and adds a second Type 5 HitCard. A further
        /// higher group pushes count past loaiDay and adds nothing.
        /// </summary>
        public static IEnumerable<HitCard> QuetAllDay(int loaiDay, ref List<int> danhSachQuanBai)
        {
            List<HitCard> danhSachHitCard = new List<HitCard>();
            for (int i = 0; i < danhSachQuanBai.Count - 2; i++)
            {
                if (danhSachQuanBai[i] < 48)
                {
                    int count = 1;
                    List<int> temp = new List<int>();
                    temp.Add(danhSachQuanBai[i]);

                    for (int j = i + 1; j < danhSachQuanBai.Count; j++)
                    {
                        if (danhSachQuanBai[j] >= 48)
                            continue;
                        int x = danhSachQuanBai[j] / 4 - danhSachQuanBai[j - 1] / 4;
                        if (x == 0) //Có gặp 2 bài giống nhau
                        {

                            if (count == loaiDay)
                            {
                                temp.RemoveAt(temp.Count - 1);
                                temp.Add(danhSachQuanBai[j]);
                                danhSachHitCard.Add(new HitCard(2 + count, -1, temp));
                            }
                        }
                        else if (x == 1) //count++
                        {
                            count += 1;
                            temp.Add(danhSachQuanBai[j]);
                            if (count == loaiDay)
                            {
                                danhSachHitCard.Add(new HitCard(2 + count, -1, temp));
                            }
                        }
                        else //thoát quét
                        {
                            break;
                        }
                    }
                }
            }
            RemoveDanhSach(ref danhSachQuanBai, danhSachHitCard);
            return danhSachHitCard;
        }

        //Hàm tìm phần còn lại danh sách bài sau quét.
        private static void RemoveDanhSach(ref List<int> danhSachQuanBai, List<HitCard> danhSachHitCard)
        {
            // Each listed value removes one matching occurrence. A value no longer present is
            // ignored, so overlapping groups from QuetAllKhap or QuetAllDay do not fail here.
            foreach (var item in danhSachHitCard)
            {
                foreach (var card in item.ListCard)
                {
                    danhSachQuanBai.Remove(card);
                }
            }
        }

        /// <summary>
        /// Returns true when every element of b occurs somewhere in a. Counts are not compared, so
        /// a repeated element in b needs only one match, and an empty b gives true.
        /// </summary>
        private static bool ContainsAll<T>(IEnumerable<T> a, IEnumerable<T> b)
        {
            foreach (var item in b)
            {
                if (!a.Contains(item))
                    return false;
            }
            return true;
        }

    }
}
