/*
 * Chooses which cards a computer player plays. The hand is first grouped into combinations by
 * QuetDoiThong, QuetKhap and QuetDay scans in a fixed priority order. ChonBaiDanh then either
 * leads through ScanXuLyDanhtiep or answers the previous play through ScanXuLyDanhTra. kiemTraLe
 * scores a candidate by how many cards a rescan leaves ungrouped. Card codes follow cardName: code
 * / 4 + 3 is the rank value and code % 4 the suit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TienLen
{
    public class AITheHeMoi_Yen : AITheHeMoi
    {
        public AITheHeMoi_Yen(int indexPlayer, float thoiGianMax, Enviroment context, List<int> dsHienTai) : base(indexPlayer, thoiGianMax, context, dsHienTai)
        {
        }

        /// <summary>
        /// Picks the group whose first card code is lowest. Because the scan runs from the end with
        /// &lt;=, the lowest index above 0 wins among equal first cards, and index 0 is kept only
        /// when its first card is strictly lowest.
        /// </summary>
        public override HitCard DanhLaBaiNhoNhat()
        {
            // Copied because the scans take the list by ref and sort it; passing
            // _danhSachBaiHienTai directly would reorder the player's stored hand.
            List<int> danhSachQuanBai = new List<int>(_danhSachBaiHienTai);
            List<HitCard> danhSachBai = ScanBatDauGame(danhSachQuanBai);
            HitCard hc = danhSachBai[0];
            int laNhoNhat = danhSachBai[0].ListCard[0];//bai be nhat
            for (int i = danhSachBai.Count - 1; i > 0; i--)
            {
                if (danhSachBai[i].ListCard[0] <= laNhoNhat)
                {
                    hc = danhSachBai[i];
                    laNhoNhat = danhSachBai[i].ListCard[0];
                }
            }

            return hc;
        }

        public override HitCard ChonBaiDanh(HitCard lastCard)
        {
            List<int> danhSachQuanBai = new List<int>(_danhSachBaiHienTai);
            HitCard hc = null;
            // A null lastCard takes the leading path; any other value takes the reply path against
            // that play.
            if (lastCard == null)
            {
                hc = ScanXuLyDanhtiep(danhSachQuanBai, lastCard);
            }
            else
            {
                hc = ScanXuLyDanhTra(lastCard, danhSachQuanBai);
            }
            return hc;
        }



        /// <summary>
        /// Returns a group that beats lastCard, or null when nothing beats it or the hand is empty.
        /// QuetDoiThong(5) and QuetDoiThong(4) groups are always scanned first, and the remaining
        /// scans depend on lastCard.Type. The Single case returns directly. The Double case returns
        /// only when its pair test passes, and the other cases reach the leftover-count selection
        /// at the end.
        /// </summary>
        public static HitCard ScanXuLyDanhTra(HitCard lastCard, List<int> danhSachQuanBai)
        {
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }
            danhSachQuanBai.Sort();
            List<HitCard> danhSachBai = new List<HitCard>();
            danhSachBai.AddRange(QuetBai.QuetDoiThong(5, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetDoiThong(4, ref danhSachQuanBai));

            switch (lastCard.Type)
            {
                case (int)SoNguyen.CardTypes.Single:
                    danhSachBai.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
                    danhSachBai.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));
                    for (int i = 12; i >= 3; i--)
                        danhSachBai.AddRange(QuetBai.QuetDay(i, ref danhSachQuanBai));
                    danhSachBai.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));
                    danhSachBai.AddRange(QuetBai.QuetKhap(CardType.DOI, ref danhSachQuanBai));
                    danhSachBai.AddRange(QuetBai.QuetKhap(CardType.LA, ref danhSachQuanBai));
                    List<List<int>> danhSachTrongSo = new List<List<int>>();
                    for (int i = danhSachBai.Count - 1; i >= 0; i--)
                    {
                        if (GameRules.SoSanh(danhSachBai[i], lastCard))
                        {
                            // Weights this candidate by the other groups. countBaiLon counts
                            // groups with MaxCard 44 or more (rank A or 2 by cardName), and
                            // countBaiNho7 counts groups with MaxCard 7 or less (rank 3 or 4).
                            int countBaiLon = 0, countBaiNho7 = 0;
                            for (int j = danhSachBai.Count - 1; j >= 0; j--)
                            {
                                if (j != i)
                                {
                                    if (danhSachBai[j].MaxCard >= 44)
                                    {
                                        countBaiLon++;
                                    }
                                    else if (danhSachBai[j].MaxCard <= 7)
                                    {
                                        countBaiNho7++;
                                    }
                                }
                            }
                            // A candidate is kept only if low groups outnumber high ones by at
                            // most one. For example, 1 high and 2 low is kept with weight -1,
                            // while 0 high and 2 low is dropped.
                            if (countBaiLon >= countBaiNho7 - 1)
                            {
                                danhSachTrongSo.Add(new List<int>() { i, countBaiLon - countBaiNho7 });
                            }
                        }
                    }
                    if (danhSachTrongSo.Count == 0)
                        return null;
                    // Defaults to the first recorded candidate, which is the highest index in
                    // danhSachBai. Since trongSoMax starts at 0 and only a strictly larger weight
                    // replaces it, the default stands when no weight is positive. Among equal
                    // positive maxima, the lowest danhSachBai index wins.
                    int chiSoChon = danhSachTrongSo[0][0];
                    int trongSoMax = 0;
                    for (int i = danhSachTrongSo.Count - 1; i >= 0; i--)
                    {
                        if (trongSoMax < danhSachTrongSo[i][1])
                        {
                            trongSoMax = danhSachTrongSo[i][1];
                            chiSoChon = danhSachTrongSo[i][0];
                        }
                    }
                    return danhSachBai[chiSoChon];
                case (int)SoNguyen.CardTypes.Double:
                    //TH khách bỏ qua doi
                    List<HitCard> dsDoiGiuLai = new List<HitCard>();
                    danhSachBai.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
                    danhSachBai.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));
                    danhSachBai.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));
                    // Snapshot of the cards still in danhSachQuanBai before the pair scan, used to
                    // rescan pairs once a candidate's cards are removed.
                    List<int> baiChuaQuetDoi = new List<int>(danhSachQuanBai);
                    danhSachBai.AddRange(QuetBai.QuetKhap(CardType.DOI, ref danhSachQuanBai));
                    if (danhSachBai.Count >= 0)
                    { 
                        for (int i = danhSachBai.Count - 1; i >= 0; i--)
                        {
                            // For each group that beats lastCard, removes its cards from a fresh
                            // copy of the snapshot and rescans for the pairs that would remain in
                            // hand.
                            List<int> baiGiuLai = new List<int>(baiChuaQuetDoi);
                            dsDoiGiuLai.Clear();
                            if (GameRules.SoSanh(danhSachBai[i], lastCard))
                            {
                                foreach (int card in danhSachBai[i].ListCard)
                                {
                                    baiGiuLai.Remove(card);
                                }
                                dsDoiGiuLai.AddRange(QuetBai.QuetKhap(CardType.DOI, ref baiGiuLai));
                                if (dsDoiGiuLai.Count == 0)
                                {
                                    return danhSachBai[i];
                                }
                                else
                                {
                                    // doi_max and doi_min end as the lowest index j of a remaining
                                    // pair above or below the candidate's MaxCard, because the
                                    // loop runs downward and keeps overwriting.
                                    bool isDoiLon = false;
                                    int doi_max = 0;
                                    bool isDoitBe = false;
                                    int doi_min = 0;
                                    for (int j = dsDoiGiuLai.Count - 1; j >= 0; j--)
                                    {
                                        if (dsDoiGiuLai[j].MaxCard > danhSachBai[i].MaxCard)
                                        {
                                            isDoiLon = true;
                                            doi_max = j;
                                        }
                                        if (dsDoiGiuLai[j].MaxCard < danhSachBai[i].MaxCard)
                                        {
                                            isDoitBe = true;
                                            doi_min = j;
                                        }
                                    }
                                    // Plays the candidate unless no remaining pair ranks above it,
                                    // at least one ranks below, and the lowest-index lower pair
                                    // has MaxCard 7 or less. For example, keeping only a pair with
                                    // MaxCard 5 declines this candidate and tries the next.
                                    if ((!isDoitBe || (isDoiLon && isDoitBe !=false)|| (!isDoiLon && isDoitBe != false && dsDoiGiuLai[doi_min].MaxCard>7)))
                                    {
                                        return danhSachBai[i];
                                    }
                                }
                            }
                        }
                    }
                    // Reached when no candidate passed the pair test; the leftover-count selection
                    // below then decides.
                    break;
            case (int)SoNguyen.CardTypes.Triple:
                danhSachBai.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
                danhSachBai.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));
                showListCard(danhSachBai);
                danhSachBai.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));
                showListCard(danhSachBai);
                break;
            case (int)SoNguyen.CardTypes.KhapBonBich:
                danhSachBai.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
                showListCard(danhSachBai);
                break;
            case (int)SoNguyen.CardTypes.LiuLiuLiu:
            case (int)SoNguyen.CardTypes.Soanh:
            case (int)SoNguyen.CardTypes.Doanh:
            case (int)SoNguyen.CardTypes.Tu:
            case (int)SoNguyen.CardTypes.Cu:
            case (int)SoNguyen.CardTypes.Lang:
            case (int)SoNguyen.CardTypes.July:
            case (int)SoNguyen.CardTypes.Oc:
            case (int)SoNguyen.CardTypes.Xam:
            case (int)SoNguyen.CardTypes.Loc:
                danhSachBai.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
                danhSachBai.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));
                // Type - 2 is the same offset that Check.checkValid adds to a straight's length.
                danhSachBai.AddRange(QuetBai.QuetDay(lastCard.Type - 2, ref danhSachQuanBai));
                showListCard(danhSachBai);
                break;
        }
            // Scores every group that beats lastCard by the kiemTraLe count of cards left
            // ungrouped if it is played. The fewest leftovers win, a tie goes to the lower
            // MaxCard, and 999 only seeds the first comparison.
            HitCard hc = null;
            int soLeItNhat = 999;
            List<HitCard> danhSachTraKetQua = new List<HitCard>();

            for (int i = danhSachBai.Count - 1; i >= 0; i--)
            {
                // A fresh copy per candidate, because kiemTraLe sorts the list it receives.
                List<int> baiConLai = new List<int>(danhSachQuanBai);
                if (GameRules.SoSanh(danhSachBai[i], lastCard))
                {
                    if (hc == null)
                    {
                        hc = danhSachBai[i];
                        RemoveDanhSach(ref baiConLai, danhSachBai[i]);
                        soLeItNhat = kiemTraLe(baiConLai);
                    }
                    else
                    {
                        RemoveDanhSach(ref baiConLai, danhSachBai[i]);
                        int soLe = kiemTraLe(baiConLai);
                        if (soLe == soLeItNhat)
                        {
                            if (hc.MaxCard > danhSachBai[i].MaxCard)
                                hc = danhSachBai[i];
                        }
                        else if (soLe < soLeItNhat)
                        {
                            hc = danhSachBai[i];
                            soLeItNhat = soLe;
                        }
                    }
                }
            }
            return hc;
        }

        /// <summary>
        /// Concatenates one entry per group into a local string that is not returned; type 2 with
        /// MaxCard 16 gives "( type: 2 - 7!)".
        /// </summary>
        public static void showListCard(List<HitCard> list_card)
        {
            string moTa = string.Empty;
            foreach(HitCard item in list_card)
            {
                moTa += "( type: " + item.Type + " - "+cardName(item.MaxCard) +")";
            }
        }
        /// <summary>
        /// Groups the whole hand in the same priority order as ScanBatDauGame and returns every
        /// group, or null for an empty hand.
        /// </summary>
        public static List<HitCard> ScanXuLyDanhTra1(HitCard lastCard, List<int> danhSachQuanBai, List<HitCard> _danhSachBaiDaDanh)
        {
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }
            List<HitCard> danhSachBai = new List<HitCard>();
            danhSachQuanBai.Sort();
            danhSachBai.AddRange(QuetBai.QuetDoiThong(5, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetDoiThong(4, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));
            for (int i = 12; i >= 3; i--)
                danhSachBai.AddRange(QuetBai.QuetDay(i, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.DOI, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.LA, ref danhSachQuanBai));
            return danhSachBai;
        }
        /// <summary>
        /// Groups the hand in full priority order and returns the group with the lowest MaxCard
        /// among those GameRules.SoSanh accepts against lastCard. It returns null when the hand is
        /// empty or no group is accepted.
        /// </summary>
        public static HitCard ScanXuLyDanhtiep(List<int> danhSachQuanBai, HitCard lastCard)
        {
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }
            List<HitCard> danhSachBai = new List<HitCard>();
            danhSachQuanBai.Sort();
            danhSachBai.AddRange(QuetBai.QuetDoiThong(5, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetDoiThong(4, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));
            for (int i = 12; i >= 3; i--)
                danhSachBai.AddRange(QuetBai.QuetDay(i, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.DOI, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.LA, ref danhSachQuanBai));
            HitCard hc = null;
            if(danhSachBai != null)
            {
                for (int i = danhSachBai.Count - 1; i >= 0; i--)
                {
                    if (GameRules.SoSanh(danhSachBai[i], lastCard))
                    {
                        if (hc == null || hc.MaxCard > danhSachBai[i].MaxCard)
                        {
                            hc = danhSachBai[i];
                        }
                    }
                }
            }
            return hc;
        }
        /// <summary>
        /// Removes each card of the group from the list once; List.Remove drops only the first
        /// match and ignores absent cards.
        /// </summary>
        private static void RemoveDanhSach(ref List<int> danhSachQuanBai, HitCard danhSachHitCard)
        {
            foreach (int i in danhSachHitCard.ListCard)
            {
                danhSachQuanBai.Remove(i);
            }
        }

        /// <summary>
        /// Scores a hand by trying four scan orders and keeping the smallest card count recorded
        /// when an order reaches its So step. It returns 0 for an empty hand and 999 if no So step
        /// is reached.
        /// </summary>
        public static int kiemTraLe(List<int> danhSachQuanBai)
        {
            if (danhSachQuanBai.Count < 1)
            {
                return 0;
            }
            // Each inner list is a scan order of SoNguyen.CardTypes codes, matched one by one by
            // the switch below.
            List<List<int>> listloaibai = new List<List<int>>()
            {
                new List<int>() { 16, 4, 15, 3, 0, 2, 1 },
                new List<int>() { 16, 4, 15, 3, 2, 0, 1 },
                new List<int>() { 16, 4, 15, 0, 2, 3, 1 },
                new List<int>() { 16, 4, 15, 2, 0, 3, 1 }
            };

            int soLe;
            int soLeItNhat = 999;
            foreach (List<int> thuTuQuet in listloaibai)
            {
                // lc is the same list object as the argument, not a copy, so sorting it sorts the
                // caller's list; callers in this class pass a fresh copy.
                List<int> lc = danhSachQuanBai;
                lc.Sort();
                foreach (int loaiQuet in thuTuQuet)
                {
                    switch (loaiQuet)
                    {
                        case (int)SoNguyen.CardTypes.DoiThongBon:
                            QuetBai.QuetDoiThong(4, ref danhSachQuanBai);
                            break;//doi thong 4
                        case (int)SoNguyen.CardTypes.KhapBonBich:
                            QuetBai.QuetKhap(CardType.TU_QUY, ref lc);
                            break;
                        case (int)SoNguyen.CardTypes.DoiThongBa:
                            QuetBai.QuetDoiThong(3, ref lc);
                            break;
                        case (int)SoNguyen.CardTypes.XamCo:
                            QuetBai.QuetKhap(CardType.SAM, ref lc);
                            break;
                        case (int)SoNguyen.CardTypes.SanhDai:
                            for (int i = 12; i >= 3; i--)
                                QuetBai.QuetDay(i, ref lc);
                            break;
                        case (int)SoNguyen.CardTypes.DoiHaiHeo:
                            QuetBai.QuetKhap(CardType.DOI, ref lc);
                            break;
                        case (int)SoNguyen.CardTypes.So:
                            soLe = lc.Count;
                            if (soLe < soLeItNhat)
                            {
                                soLeItNhat = soLe;
                            }
                            break;
                    }
                }
            }
            return soLeItNhat;
        }

        /// <summary>
        /// Groups the whole hand for the opening move. It sorts the hand and runs the scans from
        /// QuetDoiThong(5) down to single cards, calling QuetDay with arguments 12 down to 3, and
        /// appends each scan's groups in that order. An empty hand returns null.
        /// </summary>
        public static List<HitCard> ScanBatDauGame(List<int> danhSachQuanBai)
        {
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }
            List<HitCard> danhSachBai = new List<HitCard>();
            danhSachQuanBai.Sort();
            danhSachBai.AddRange(QuetBai.QuetDoiThong(5, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetDoiThong(4, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));
            for (int i = 12; i >= 3; i--)
            {
                danhSachBai.AddRange(QuetBai.QuetDay(i, ref danhSachQuanBai));
            }
           
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.DOI, ref danhSachQuanBai));
            danhSachBai.AddRange(QuetBai.QuetKhap(CardType.LA, ref danhSachQuanBai));
            return danhSachBai;
        }

        /// <summary>
        /// Sorts the hand and calls QuetDoiThong once per entry of thuTuKieu, in the given order,
        /// concatenating the results; an empty hand returns null.
        /// </summary>
        public static List<HitCard> QuetBaiTheoThuTu(List<int> danhSachQuanBai, List<int> thuTuKieu)
        {
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }
            List<HitCard> danhSachBai = new List<HitCard>();
            danhSachQuanBai.Sort();
            foreach (var item in thuTuKieu)
            {
                danhSachBai.AddRange(QuetBai.QuetDoiThong(item, ref danhSachQuanBai));
            }
            return danhSachBai;
        }

        /// <summary>
        /// Estimates four players' remaining cards: each starts at 13 and loses one per card in
        /// each group they played, indexed by PlayerHit, which must be 0 to 3. Null entries are
        /// skipped and an empty history returns null; a pair and a single by player 2 leave 10.
        /// </summary>
        public static List<int> cardNumberEnemy(List<HitCard> _danhSachBaiDanh)
        {
            if (_danhSachBaiDanh.Count < 1)
            {
                return null;
            }
            List<int> soBaiConLai = new List<int>() { 13, 13, 13, 13 };
            foreach (HitCard item in _danhSachBaiDanh)
            {

                if (item != null)
                {
                    soBaiConLai[item.PlayerHit] = soBaiConLai[item.PlayerHit] - item.ListCard.Count;
                }

            }
            return soBaiConLai;
        }


        /// <summary>
        /// Builds a label where code % 4 picks the suit mark and code / 4 + 3 the rank, with 11 to
        /// 15 shown as J, Q, K, A and 2. For example, 49 gives rank 15 and suit 1, so "2!!".
        /// </summary>
        public static String cardName(int number)
        {
            string tenlabai = string.Empty, chat = string.Empty;
            int soChat = number % 4;
            switch (soChat)
            {
                case 0: chat = "!"; break;
                case 1: chat = "!!"; break;
                case 2: chat = "@"; break;
                case 3: chat = "@@"; break;
            }
            int giaTri = number / 4 + 3;
            switch (giaTri)
            {
                case 11:
                    tenlabai += ('J') + chat; break;
                case 12:
                    tenlabai += ('Q') + chat; break;
                case 13:
                    tenlabai += ('K') + chat; break;
                case 14:
                    tenlabai += ('A') + chat; break;
                case 15:
                    tenlabai += ('2') + chat; break;
                default: tenlabai += giaTri.ToString() + chat; break;
            }
            return tenlabai;
        }
    }
}
