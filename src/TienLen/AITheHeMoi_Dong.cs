/*
 * Chooses this AI seat's play, branching on the table's KieuChoi. TruyenThong goes to
 * ChonBaiDanh_VeNhi, and every other value to ChonBaiDanh_VeNhat. Both copy the hand and group it
 * with ScanXuLy. On a lead they handle hands of one to three groups using the tracked LaBaiChu
 * values, then take the lowest beating group, and finally try TachBai splits. TaoVanBaiMoi seeds
 * the per-deal state (card counts and the two LaBaiChu values), and PlayerDanhBai updates it after
 * each play, so it must see every play in order. Thresholds come from properties that re-read
 * KieuChoi on each access.
 */
using System.Collections.Generic;

namespace TienLen
{
    /// <summary>
    /// AI phiên bản mới - sử dụng logic mới
    /// </summary>
    public class AITheHeMoi_Dong : AITheHeMoi
    {
        #region Field

        /// <summary>
        /// Cards left per seat, keyed 0–3 and seeded by TaoVanBaiMoi. Reading an unseeded seat
        /// throws KeyNotFoundException. Its smallest value drives SoQuanBaiNhoNhat_AllPlayer.
        /// </summary>
        private Dictionary<int, int> _soLaBaiConLai = new Dictionary<int, int>();

        //Những lá bài chủ
        private int LaBaiChu_Le = 51;
        /// <summary>
        /// Two tracked card values, starting each deal at 51 and 47. PlayerDanhBai steps a value
        /// down whenever a play contains it, and the lead logic looks for groups holding either
        /// current value.
        /// </summary>
        private int LaBaiChu_Day = 47;

        /// <summary>
        /// Số lá bài còn lại để xem xét nên 2 đôi thông với lá to nhất hay đánh bài kết/bỏ lượt
        /// </summary>
        int _require2XeDoiThong_Le = 1;

        #endregion

        #region Constructor

        public AITheHeMoi_Dong(int indexPlayer, float thoiGianMax, Enviroment context, List<int> dsHienTai) : base(indexPlayer, thoiGianMax, context, dsHienTai)
        {

        }

        #endregion

        /// <summary>
        /// Per-deal reset: seats 0–3 go back to 13 cards and the LaBaiChu values back to 51 and 47.
        /// Without this, values lowered in the last deal would carry over.
        /// </summary>
        public override void TaoVanBaiMoi(List<int> dsHienTai)
        {
            base.TaoVanBaiMoi(dsHienTai);

            for (int i = 0; i < 4; i++)
            {
                _soLaBaiConLai[i] = 13;
            }

            LaBaiChu_Le = 51;
            LaBaiChu_Day = 47;
        }

        public override void PlayerDanhBai(HitCard h)
        {
            base.PlayerDanhBai(h);

            // The seat's count drops by the size of the play, e.g. 13 minus a pair leaves 11.
            // PlayerHit must be a seeded key.
            _soLaBaiConLai[h.PlayerHit] -= h.ListCard.Count;

            // Each tracked value keeps dropping while the play still contains it, so consecutive
            // values are passed in one call. Example: LaBaiChu_Day at 47 and a play holding 46 and
            // 47 end at 45. LaBaiChu_Le at 51 and a play holding 50 and 51 end at 49.
            while(h.ListCard.Contains(LaBaiChu_Day) || h.ListCard.Contains(LaBaiChu_Le))
            {
                if (h.ListCard.Contains(LaBaiChu_Day))
                {
                    LaBaiChu_Day--;
                }

                if (h.ListCard.Contains(LaBaiChu_Le))
                {
                    LaBaiChu_Le--;
                }
            }
        }

        /// <summary>
        /// Bắt đầu ván, chủ phòng đánh lá bài nhỏ nhất
        /// </summary>
        public override HitCard DanhLaBaiNhoNhat()
        {
            // Works on a copy, since the scan sorts the list and passes it by ref.
            var danhSachBai = new List<int>(_danhSachBaiHienTai);
            // The scan yields null for an empty hand, so this relies on the hand holding at least
            // one card.
            var listScanBatDauGame = ScanBatDauGame(danhSachBai);

            var result = listScanBatDauGame[0];
            var min = listScanBatDauGame[0].ListCard[0];

            // Compares each group's first card only. Ties replace the pick (<=) while walking down
            // to index 1, so the smallest index above 0 wins among equal lowest cards. Example:
            // first cards 5, 9, 5 choose index 2.
            for (int i = listScanBatDauGame.Count - 1; i > 0; i--)
            {
                if (listScanBatDauGame[i].ListCard[0] <= min)
                {
                    result = listScanBatDauGame[i];
                    min = listScanBatDauGame[i].ListCard[0];
                }
            }

            return result;
        }

        /// <summary>
        /// Lựa chọn khi đánh bài
        /// </summary>
        /// <param name="lastCard"></param>
        /// <returns></returns>
        public override HitCard ChonBaiDanh(HitCard lastCard)
        {
            // Read on every call, so a change to the table's KieuChoi affects the next decision.
            KieuChoi kieuChoi = _context.GetThongSoVanBai.KieuChoi;

            switch (kieuChoi)
            {
                case KieuChoi.DemLa:
                case KieuChoi.NhatAnTat:
                    return ChonBaiDanh_VeNhat(lastCard);
                case KieuChoi.TruyenThong:
                    return ChonBaiDanh_VeNhi(lastCard);
            }

            // Any KieuChoi not listed falls through to the same path as DemLa and NhatAnTat.
            return ChonBaiDanh_VeNhat(lastCard);
        }

        /// <summary>
        /// Lựa chọn khi đánh bài
        /// </summary>
        /// <param name="lastCard"></param>
        /// <returns></returns>
        private HitCard ChonBaiDanh_VeNhat(HitCard lastCard)
        {
            // A copy, since ScanXuLy sorts and passes its list by ref.
            var danhSachBai = new List<int>(_danhSachBaiHienTai);
            var listBaiScan = ScanXuLy(danhSachBai);
            HitCard baiTot = null;
            // The smallest card count over all tracked seats, taken once per decision. It is
            // int.MaxValue if no counts are seeded yet.
            int soBaiItNhat = SoQuanBaiNhoNhat_AllPlayer;

            if (listBaiScan != null)
            {
                // lastCard is null when this seat leads.
                if (lastCard == null)
                {
                    // A hand that scans into a single group plays it whole.
                    if(listBaiScan.Count == 1)
                    {
                        return listBaiScan[0];
                    }

                    // With two groups, the first one in scan order that holds either LaBaiChu
                    // value is played. If neither holds one, nothing is chosen here.
                    if(listBaiScan.Count == 2)
                    {
                        foreach(var bai in listBaiScan)
                        {
                            if (bai.ListCard.Contains(LaBaiChu_Le) || bai.ListCard.Contains(LaBaiChu_Day))
                            {
                                baiTot = bai;

                                return baiTot;
                            }
                        }
                    }

                    // With three groups, count the groups holding either value; baiTot ends on the
                    // last such group in scan order. Only a count of exactly two returns here. A
                    // count of one or three still leaves baiTot set, which the check below may
                    // replace only with a smaller MaxCard, and the later steps guarded by baiTot
                    // == null are then skipped.
                    if (listBaiScan.Count == 3)
                    {
                        int count = 0;
                        foreach (var bai in listBaiScan)
                        {
                            if (bai.ListCard.Contains(LaBaiChu_Le) || bai.ListCard.Contains(LaBaiChu_Day))
                            {
                                count++;
                                baiTot = bai;
                            }
                        }

                        if(count == 2)
                        {
                            return baiTot;
                        }
                    }

                    //Điều kiện đánh bài sớm
                    switch (soBaiItNhat)
                    {
                        case CardType.LA:
                        case CardType.DOI:
                        case CardType.SAM:
                            {
                                for (int i = listBaiScan.Count - 1; i >= 0; i--)
                                {
                                    if (listBaiScan[i].Type != soBaiItNhat)
                                    {
                                        if (baiTot == null || baiTot.MaxCard > listBaiScan[i].MaxCard)
                                        {
                                            baiTot = listBaiScan[i];
                                        }
                                    }
                                }
                            }

                            break;
                        default:
                            break;
                    }
                    
                }

                if (baiTot == null)
                {
                    //Điều kiện đánh hàng
                    if (soBaiItNhat <= _require2ChayHang)
                    {
                        for (int i = listBaiScan.Count - 1; i >= 0; i--)
                        {
                            if(GameRules.KiemTraHang(listBaiScan[i]) && GameRules.SoSanh(listBaiScan[i], lastCard))
                            {
                                //Đánh hàng
                                return listBaiScan[i];
                            }
                        }
                    }

                    //Nếu đi đè
                    if (soBaiItNhat == CardType.LA && lastCard != null && lastCard.Type == CardType.LA)
                    {
                        for (int i = listBaiScan.Count - 1; i >= 0; i--)
                        {
                            if (GameRules.SoSanh(listBaiScan[i], lastCard))
                            {
                                //Xử lý
                                if (baiTot == null || baiTot.MaxCard < listBaiScan[i].MaxCard)
                                {
                                    baiTot = listBaiScan[i];
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = listBaiScan.Count - 1; i >= 0; i--)
                        {
                            if (GameRules.SoSanh(listBaiScan[i], lastCard))
                            {
                                //Xử lý
                                if (baiTot == null || baiTot.MaxCard > listBaiScan[i].MaxCard)
                                {
                                    baiTot = listBaiScan[i];
                                }
                            }
                        }
                    }

                    
                }

                if (baiTot == null) //Nếu không có nghĩa là phải tách bài
                {
                    // A single, pair or triple on the table can be answered from a group with a
                    // higher MaxCard that is a DOI, a SAM or in the sanh range. A TU_QUY also
                    // qualifies while lastCard.PlayerHit holds at most _require2XeTuQuy_Le cards
                    // (3 in DemLa). A Type above 13 qualifies only while that seat holds at most 1
                    // card.
                    if (lastCard.Type == CardType.LA || lastCard.Type == CardType.DOI || lastCard.Type == CardType.SAM)
                    {
                        for (int i = listBaiScan.Count - 1; i >= 0; i--)
                        {
                            //Xử lý
                            //Điều kiện xử lý tách bài
                            if (listBaiScan[i].MaxCard > lastCard.MaxCard
                                && (listBaiScan[i].Type == CardType.DOI
                                || listBaiScan[i].Type == CardType.SAM
                                || (listBaiScan[i].Type == CardType.TU_QUY && _soLaBaiConLai[lastCard.PlayerHit] <= _require2XeTuQuy_Le)
                                || (listBaiScan[i].Type >= CardType.SANH && listBaiScan[i].Type <= CardType.SANH + 8)
                                || (listBaiScan[i].Type > 13 && _soLaBaiConLai[lastCard.PlayerHit] <= _require2XeDoiThong_Le)))
                            {
                                // This skip tests the smallest count over all seats, not
                                // lastCard.PlayerHit's. A DOI or SAM with MaxCard above 47 stays
                                // whole while every seat holds more than _require2XeHeo cards (8
                                // in DemLa). Example: counts 13, 10, 9, 12 skip such groups; any
                                // seat at 8 allows them.
                                if ((listBaiScan[i].Type == CardType.DOI || listBaiScan[i].Type == CardType.SAM) && (listBaiScan[i].MaxCard > 47 && soBaiItNhat > _require2XeHeo))
                                {
                                    continue;
                                }
                                else
                                {
                                    // Among the non-null TachBai results, the smallest MaxCard is
                                    // kept.
                                    var baiTach = TachBai(listBaiScan[i], lastCard);

                                    if (baiTach != null)
                                    {
                                        if (baiTot == null || baiTot.MaxCard > baiTach.MaxCard)
                                        {
                                            baiTot = baiTach;
                                        }
                                    }
                                }

                            }
                        }

                    }

                    // A sanh-type play from SANH to SANH+7 is tried against groups with Type above
                    // SANH and a higher MaxCard; a result replaces baiTot only with a smaller
                    // MaxCard.
                    if (lastCard.Type >= CardType.SANH && lastCard.Type < CardType.SANH + 8)
                    {
                        for (int i = listBaiScan.Count - 1; i >= 0; i--)
                        {
                            //Xử lý
                            //Điều kiện xử lý tách bài, sảnh
                            if (listBaiScan[i].Type > CardType.SANH && listBaiScan[i].MaxCard > lastCard.MaxCard)
                            {
                                var baiTach = TachBai(listBaiScan[i], lastCard);

                                if (baiTach != null)
                                {
                                    if (baiTot == null || baiTot.MaxCard > baiTach.MaxCard)
                                    {
                                        baiTot = baiTach;
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // Null when no whole group, special lead or split produced a play.
            return baiTot;
        }

        /// <summary>
        /// Lựa chọn khi đánh bài
        /// </summary>
        /// <param name="lastCard"></param>
        /// <returns></returns>
        private HitCard ChonBaiDanh_VeNhi(HitCard lastCard)
        {
            // A copy, since ScanXuLy sorts and passes its list by ref.
            var danhSachBai = new List<int>(_danhSachBaiHienTai);
            var listBaiScan = ScanXuLy(danhSachBai);
            HitCard baiTot = null;
            int soBaiItNhat = SoQuanBaiNhoNhat_AllPlayer;

            if (listBaiScan != null)
            {
                // The lead rules are the same as in ChonBaiDanh_VeNhat: a single group, two
                // groups, three groups with exactly two holding a LaBaiChu value, then the
                // early-play check on the smallest count.
                if (lastCard == null)
                {
                    if (listBaiScan.Count == 1)
                    {
                        return listBaiScan[0];
                    }

                    if (listBaiScan.Count == 2)
                    {
                        foreach (var bai in listBaiScan)
                        {
                            if (bai.ListCard.Contains(LaBaiChu_Le) || bai.ListCard.Contains(LaBaiChu_Day))
                            {
                                baiTot = bai;

                                return baiTot;
                            }
                        }
                    }

                    if (listBaiScan.Count == 3)
                    {
                        int count = 0;
                        foreach (var bai in listBaiScan)
                        {
                            if (bai.ListCard.Contains(LaBaiChu_Le) || bai.ListCard.Contains(LaBaiChu_Day))
                            {
                                count++;
                                baiTot = bai;
                            }
                        }

                        if (count == 2)
                        {
                            return baiTot;
                        }
                    }

                    //Điều kiện đánh bài sớm
                    switch (soBaiItNhat)
                    {
                        case CardType.LA:
                        case CardType.DOI:
                        case CardType.SAM:
                            {
                                for (int i = listBaiScan.Count - 1; i >= 0; i--)
                                {
                                    if (listBaiScan[i].Type != soBaiItNhat)
                                    {
                                        if (baiTot == null || baiTot.MaxCard > listBaiScan[i].MaxCard)
                                        {
                                            baiTot = listBaiScan[i];
                                        }
                                    }
                                }
                            }

                            break;
                        default:
                            break;
                    }

                }

                // No KiemTraHang step and no largest-single rule here: the beating group with the
                // smallest MaxCard is kept, with the first one met winning ties.
                if (baiTot == null)
                {
                    for (int i = listBaiScan.Count - 1; i >= 0; i--)
                    {
                        if (GameRules.SoSanh(listBaiScan[i], lastCard))
                        {
                            //Xử lý
                            if (baiTot == null || baiTot.MaxCard > listBaiScan[i].MaxCard)
                            {
                                baiTot = listBaiScan[i];
                            }
                        }
                    }
                }

                if (baiTot == null) //Nếu không có nghĩa là phải tách bài
                {
                    // The TU_QUY gate uses _require2XeTuQuy_Le, which is 1 under TruyenThong, so a
                    // TU_QUY is split only while lastCard.PlayerHit holds a single card.
                    if (lastCard.Type == CardType.LA || lastCard.Type == CardType.DOI || lastCard.Type == CardType.SAM)
                    {
                        for (int i = listBaiScan.Count - 1; i >= 0; i--)
                        {
                            //Xử lý
                            //Điều kiện xử lý tách bài
                            if (listBaiScan[i].MaxCard > lastCard.MaxCard
                                && (listBaiScan[i].Type == CardType.DOI
                                || listBaiScan[i].Type == CardType.SAM
                                || (listBaiScan[i].Type == CardType.TU_QUY && _soLaBaiConLai[lastCard.PlayerHit] <= _require2XeTuQuy_Le)
                                || (listBaiScan[i].Type >= CardType.SANH && listBaiScan[i].Type <= CardType.SANH + 8)
                                || (listBaiScan[i].Type > 13 && _soLaBaiConLai[lastCard.PlayerHit] <= _require2XeDoiThong_Le)))
                            {
                                // This skip tests lastCard.PlayerHit's count against
                                // _require2XeHeo (3 under TruyenThong). Example: that seat at 4
                                // cards keeps a DOI above 47 whole; at 3 cards the split is
                                // allowed.
                                if ((listBaiScan[i].Type == CardType.DOI || listBaiScan[i].Type == CardType.SAM) && (listBaiScan[i].MaxCard > 47 && _soLaBaiConLai[lastCard.PlayerHit] > _require2XeHeo))
                                {
                                    continue;
                                }
                                else
                                {
                                    var baiTach = TachBai(listBaiScan[i], lastCard);

                                    if (baiTach != null)
                                    {
                                        if (baiTot == null || baiTot.MaxCard > baiTach.MaxCard)
                                        {
                                            baiTot = baiTach;
                                        }
                                    }
                                }

                            }
                        }

                    }

                    if (lastCard.Type >= CardType.SANH && lastCard.Type < CardType.SANH + 8)
                    {
                        for (int i = listBaiScan.Count - 1; i >= 0; i--)
                        {
                            //Xử lý
                            //Điều kiện xử lý tách bài, sảnh
                            if (listBaiScan[i].Type - lastCard.Type >= 3 && listBaiScan[i].MaxCard > lastCard.MaxCard)
                            {
                                var baiTach = TachBai(listBaiScan[i], lastCard);

                                if (baiTach != null)
                                {
                                    if (baiTot == null || baiTot.MaxCard > baiTach.MaxCard)
                                    {
                                        baiTot = baiTach;
                                    }
                                }

                            }
                        }
                    }
                }
            }

            return baiTot;
        }

        /// <summary>
        /// Minimum over every tracked seat's count, e.g. 13, 9, 2, 7 give 2. It is int.MaxValue
        /// when no seat is tracked.
        /// </summary>
        private int SoQuanBaiNhoNhat_AllPlayer
        {
            get
            {
                int result = int.MaxValue;

                foreach(var value in _soLaBaiConLai.Values)
                {
                    if(value < result)
                    {
                        result = value;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Builds a play shaped like lastCard from one scanned group. It returns null on failure,
        /// the group unchanged when it already matches in size and type, or a new HitCard owned by
        /// _index. The group's list is sorted in place, so the caller sees the new order, and every
        /// index below assumes ascending order.
        /// </summary>
        private HitCard TachBai(HitCard baiTach, HitCard lastCard)
        {
            //Kiểm tra điều kiện dừng

            if (baiTach.ListCard.Count < lastCard.ListCard.Count)
            {
                return null;
            }

            if (baiTach.ListCard.Count == lastCard.ListCard.Count && baiTach.Type == lastCard.Type)
            {
                return baiTach;
            }

            baiTach.ListCard.Sort();

            switch (lastCard.Type)
            {
                // A single taken from a sanh-range group tries cards at index 3 and above first,
                // lowest first. Other groups give their lowest beating card. Example:
                // [10,14,18,22,26] against MaxCard 20 gives 22.
                case CardType.LA:
                    {
                        //Tách bài chỉ có sảnh có lẻ mới tách
                        if (baiTach.Type >= CardType.SANH && baiTach.Type <= CardType.SANH + 8)
                        {
                            //Tách bài đầu trước
                            for (int i = 3; i < baiTach.ListCard.Count; i++)
                            {
                                var card = baiTach.ListCard[i];

                                if (card > lastCard.MaxCard)
                                {
                                    return new HitCard(lastCard.Type, card, _index, new List<int>() { card });
                                }
                            }

                            // Reached only if nothing from index 3 up beats. This loop then
                            // returns the highest card above lastCard.MaxCard.
                            for (int i = baiTach.ListCard.Count - 1; i >= 0; i--)
                            {
                                var card = baiTach.ListCard[i];

                                if (card > lastCard.MaxCard)
                                {
                                    return new HitCard(lastCard.Type, card, _index, new List<int>() { card });
                                }
                            }
                        }
                        else
                        {
                            foreach (var card in baiTach.ListCard)
                            {
                                if (card > lastCard.MaxCard)
                                {
                                    return new HitCard(lastCard.Type, card, _index, new List<int>() { card });
                                }
                            }
                        }

                    }
                    break;
                // From a SAM or TU_QUY, the lowest card is paired with the first later card that
                // beats, e.g. [20,21,22] against 21 gives {20,22}. A Type above 14 is read as
                // pairs (0,1), (2,3)…, and the first pair whose higher card beats is returned.
                case CardType.DOI:
                    {
                        if (baiTach.Type == CardType.SAM || baiTach.Type == CardType.TU_QUY)
                        {
                            for (int i = 1; i < baiTach.ListCard.Count; i++)
                            {
                                var card = baiTach.ListCard[i];

                                if (card > lastCard.MaxCard)
                                {
                                    return new HitCard(lastCard.Type, card, _index, new List<int>() { baiTach.ListCard[0], card });
                                }
                            }
                        }

                        if (baiTach.Type > 14)
                        {
                            for (int i = 0; i < baiTach.ListCard.Count / 2; i++)
                            {
                                var card = baiTach.ListCard[i * 2 + 1];

                                if (card > lastCard.MaxCard)
                                {
                                    return new HitCard(lastCard.Type, card, _index, new List<int>() { baiTach.ListCard[i * 2], baiTach.ListCard[i * 2 + 1] });
                                }
                            }
                        }
                    }
                    break;
                // From a TU_QUY, the two lowest cards plus the first card from index 2 on that
                // beats.
                case CardType.SAM:
                    {
                        if (baiTach.Type == CardType.TU_QUY)
                        {
                            for (int i = 2; i < baiTach.ListCard.Count; i++)
                            {
                                var card = baiTach.ListCard[i];

                                if (card > lastCard.MaxCard)
                                {
                                    return new HitCard(lastCard.Type, card, _index, new List<int>() { baiTach.ListCard[0], baiTach.ListCard[1], card });
                                }
                            }
                        }
                    }
                    break;
                case CardType.TU_QUY:
                    // A TU_QUY on the table is answered with the whole group once it passes the
                    // size check.
                    return baiTach;
                case CardType.SANH:
                case CardType.SANH + 1:
                case CardType.SANH + 2:
                case CardType.SANH + 3:
                case CardType.SANH + 4:
                case CardType.SANH + 5:
                case CardType.SANH + 6:
                case CardType.SANH + 7:
                case CardType.SANH + 8:

                    // Groups typed below SANH give no split against a sanh-type play.
                    if (baiTach.Type < CardType.SANH)
                    {
                        return null;
                    }

                    if (baiTach.Type <= CardType.SANH + 8)
                    {
                        // The window of lastCard's size has its top card at index i and starts at
                        // the first full window; the first window whose top beats is returned
                        // sorted. Example: three cards at MaxCard 20 against [4,8,12,16,21] return
                        // {12,16,21}.
                        for (int i = lastCard.ListCard.Count - 1; i < baiTach.ListCard.Count; i++)
                        {
                            if (baiTach.ListCard[i] > lastCard.MaxCard)
                            {
                                List<int> quanBaiTach = new List<int>();
                                for (int j = i; j >= i - lastCard.ListCard.Count + 1; j--)
                                {
                                    quanBaiTach.Add(baiTach.ListCard[j]);
                                }

                                quanBaiTach.Sort();

                                // This HitCard constructor takes no MaxCard argument.
                                return new HitCard(lastCard.Type, _index, quanBaiTach);
                            }
                        }
                    }
                    else if (lastCard.Type - 2 <= baiTach.Type - 12)
                    {
                        // Above the sanh range, when lastCard.Type - 2 <= baiTach.Type - 12, the
                        // list is read as pairs. The higher card of pair i, starting at pair
                        // lastCard.Type - 3, is joined with the lower cards of the previous
                        // lastCard.ListCard.Count - 1 pairs, and that higher card becomes MaxCard.
                        for (int i = lastCard.Type - 3; i < baiTach.ListCard.Count / 2; i++)
                        {
                            var cardMax = baiTach.ListCard[i * 2 + 1];

                            if (cardMax > lastCard.MaxCard)
                            {
                                List<int> quanBaiTach = new List<int>();
                                quanBaiTach.Add(cardMax);
                                for (int j = i - 1; j >= i - lastCard.ListCard.Count + 1; j--)
                                {
                                    quanBaiTach.Add(baiTach.ListCard[j * 2]);
                                }

                                quanBaiTach.Sort();

                                return new HitCard(lastCard.Type, cardMax, _index, quanBaiTach);
                            }
                        }
                    }

                    break;
                case 15:

                    // Type 15 is answered only from a type 16 group. The result is the window
                    // ending at i plus the card at i + 1, one card more than lastCard holds.
                    if (baiTach.Type != 16)
                    {
                        return null;
                    }

                    for (int i = lastCard.ListCard.Count - 1; i < baiTach.ListCard.Count; i++)
                    {
                        if (baiTach.ListCard[i] > lastCard.MaxCard)
                        {
                            List<int> quanBaiTach = new List<int>();

                            quanBaiTach.Add(baiTach.ListCard[i + 1]);
                            for (int j = i; j >= i - lastCard.ListCard.Count + 1; j--)
                            {
                                quanBaiTach.Add(baiTach.ListCard[j]);
                            }

                            quanBaiTach.Sort();

                            return new HitCard(lastCard.Type, _index, quanBaiTach);
                        }
                    }
                    break;
            }

            // Any other table type, or no beating card found, gives null.
            return null;
        }

        #region Quét

        /// <summary>
        /// Sorts ascending and extracts groups by priority: QuetDoiThong 5, 4, TU_QUY, QuetDoiThong
        /// 3, QuetDay 12 down to 3, SAM, DOI, LA. The list goes by ref, so each pass sees what the
        /// earlier ones leave, and the result keeps this order.
        /// </summary>
        private List<HitCard> ScanBatDauGame(List<int> danhSachQuanBai)
        {
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }

            List<HitCard> danhSachQuaBaiQuaQuet = new List<HitCard>();
            danhSachQuanBai.Sort();

            //Dò đôi thông 5
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetDoiThong(5, ref danhSachQuanBai));

            //Dò đôi thông 4
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetDoiThong(4, ref danhSachQuanBai));

            //Dò tứ quý
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));

            //Dò đôi thông ba
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));

            //dò sảnh
            for (int i = 12; i >= 3; i--)
            {
                danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetDay(i, ref danhSachQuanBai));
            }

            //Dò xì
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));

            //Dò đôi
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetKhap(CardType.DOI, ref danhSachQuanBai));

            //Dò lá
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetKhap(CardType.LA, ref danhSachQuanBai));

            return danhSachQuaBaiQuaQuet;
        }

        /// <summary>
        /// Identical passes to ScanBatDauGame. Singles, pairs and triples land at the end of the
        /// list, so the reverse loops in both ChonBaiDanh paths meet them first.
        /// </summary>
        private List<HitCard> ScanXuLy(List<int> danhSachQuanBai)
        {
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }

            List<HitCard> danhSachQuaBaiQuaQuet = new List<HitCard>();
            danhSachQuanBai.Sort();

            //Dò đôi thông 5
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetDoiThong(5, ref danhSachQuanBai));

            //Dò đôi thông 4
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetDoiThong(4, ref danhSachQuanBai));

            //Dò tứ quý
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));

            //Dò đôi thông ba
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));

            //dò sảnh
            for (int i = 12; i >= 3; i--)
            {
                danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetDay(i, ref danhSachQuanBai));
            }

            //Dò xì
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));

            //Dò đôi
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetKhap(CardType.DOI, ref danhSachQuanBai));

            //Dò lá
            danhSachQuaBaiQuaQuet.AddRange(QuetBai.QuetKhap(CardType.LA, ref danhSachQuanBai));

            return danhSachQuaBaiQuaQuet;
        }

        #endregion

        #region Tùy chỉnh

        /// <summary>
        /// Số lá bài còn lại để xem xét nên 2 tứ quý với lá to nhất hay đánh bài kết/bỏ lượt
        /// </summary>
        int _require2XeTuQuy_Le
        {
            // Compared with lastCard.PlayerHit's card count to allow splitting a TU_QUY: 3 for
            // DemLa and NhatAnTat, 1 for TruyenThong, 3 for any other value. KieuChoi is re-read
            // from the context on each access.
            get
            {
                KieuChoi kieuChoi = _context.GetThongSoVanBai.KieuChoi;

                switch (kieuChoi)
                {
                    case KieuChoi.DemLa:
                    case KieuChoi.NhatAnTat:
                        return 3;
                    case KieuChoi.TruyenThong:
                        return 1;
                }

                return 3;
            }
        }

        /// <summary>
        /// Số lá bài còn lại để xem xét nên 2 xe heo với lá to nhất hay đánh bài kết/bỏ lượt
        /// </summary>
        int _require2XeHeo
        {
            // 8 for DemLa and NhatAnTat, 3 for TruyenThong, 5 otherwise. ChonBaiDanh_VeNhat
            // compares it with the smallest count over all seats, and ChonBaiDanh_VeNhi with
            // lastCard.PlayerHit's count.
            get
            {
                KieuChoi kieuChoi = _context.GetThongSoVanBai.KieuChoi;

                switch (kieuChoi)
                {
                    case KieuChoi.DemLa:
                    case KieuChoi.NhatAnTat:
                        return 8;
                    case KieuChoi.TruyenThong:
                        return 3;
                }

                return 5;
            }
        }

        /// <summary>
        /// Số lá bài để đi hàng
        /// </summary>
        int _require2ChayHang
        {
            // 3 for DemLa and NhatAnTat, 5 for other values. TruyenThong returns int.MinValue,
            // which no card count is at or below, so the KiemTraHang step never runs under it.
            get
            {
                KieuChoi kieuChoi = _context.GetThongSoVanBai.KieuChoi;

                switch (kieuChoi)
                {
                    case KieuChoi.DemLa:
                    case KieuChoi.NhatAnTat:
                        return 3;
                    case KieuChoi.TruyenThong:
                        return int.MinValue;
                }

                return 5;
            }
        }

        #endregion
    }
}
