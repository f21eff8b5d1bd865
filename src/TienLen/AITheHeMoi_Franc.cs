/*
 * Extends AITheHeMoi with a strategy that tracks the deal as it goes. TaoVanBaiMoi resets four
 * per-player card counts to 13, a 52-entry record of unplayed cards and two tracked card indexes,
 * and PlayerDanhBai updates all three after each play it is given. On this player's turn,
 * DanhLaBaiNhoNhat or ChonBaiDanh splits a copy of _danhSachBaiHienTai into combinations using a
 * fixed scan order, then picks one. ChonBaiDanh uses ChonBaiDanh_VeNhat for DemLa, NhatAnTat and
 * any other KieuChoi, and ChonBaiDanh_VeNhi for TruyenThong. When no whole combination beats the
 * last play, TachBai cuts a smaller piece from a larger one. TaoVanBaiMoi must run before the
 * first PlayerDanhBai, since the count update reads dictionary keys that only it creates.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TienLen
{
    public class AITheHeMoi_Franc : AITheHeMoi
    {

        /// <summary>
        /// Cards left per player index, keyed 0 to 3 by TaoVanBaiMoi. PlayerDanhBai subtracts each
        /// play's size, and SoQuanBaiNhoNhat_AllPlayer and the splitting rules read it. Reading a
        /// key before TaoVanBaiMoi has run throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, int> _soLaBaiConLai = new Dictionary<int, int>();

        public AITheHeMoi_Franc(int indexPlayer, float thoiGianMax, Enviroment context, List<int> dsHienTai)
               : base(indexPlayer, thoiGianMax, context, dsHienTai)
        {
        }

        public override void TaoVanBaiMoi(List<int> dsHienTai)
        {
            // The base reset runs first, and then this class's own tracking state is rebuilt for
            // the new deal.
            base.TaoVanBaiMoi(dsHienTai);
            for (int i = 0; i < 4; i++)
            {
                _soLaBaiConLai[i] = 13;
            }

            // Both tracked indexes restart each deal. PlayerDanhBai lowers them as those cards
            // appear, and the lead rules treat a combination holding either one as one to play
            // early.
            LaBaiChu_Le = 51;
            LaBaiChu_Day = 47;
            // After this loop, PlayerDanhBai clears an entry when its card is played. From then
            // on, true means the card is either in this player's hand or still held by someone
            // else.
            for (int i = 0; i < 52; i++)
            {
                _memoryCard[i] = true; //khởi tạo trí nhớ của AI
            }
        }

        /// <summary>
        /// Indexed by card value 0 to 51. KiemTraKhaNangConBai removes this player's own cards from
        /// the true entries to get the pool that others may hold.
        /// </summary>
        private bool[] _memoryCard = new bool[52]; //chỉ nhớ bài chưa ra + bài trên tay

        private int LaBaiChu_Le = 51;
        private int LaBaiChu_Day = 47;

        /// <summary>
        /// Highest card count the player of lastCard may have before a combination with a Type
        /// above 13 is cut to beat a single, pair or triple. The test uses &lt;=, so with 1 this
        /// happens only when that player has one card left.
        /// </summary>
        private int _require2XeDoiThong_Le = 1;
        /// <summary>
        /// Same kind of threshold for cutting a TU_QUY. With DemLa or NhatAnTat, the player of
        /// lastCard must have three or fewer cards; TruyenThong allows it only at one card.
        /// </summary>
        private int _require2XeTuQuy_Le
        {
            get
            {
                switch (_context.GetThongSoVanBai.KieuChoi)
                {
                    case KieuChoi.DemLa:
                    case KieuChoi.NhatAnTat:
                        return 3;
                    case KieuChoi.TruyenThong:
                        return 1;
                    default:
                        return 3;
                }
            }
        }
        /// <summary>
        /// Pairs and triples whose MaxCard is above 47 are held back while the compared count stays
        /// larger than this. In ChonBaiDanh_VeNhat that count is the smallest at the table; in
        /// ChonBaiDanh_VeNhi it is the last player's. Example: DemLa gives 8, so with every player
        /// on 9 or more such a pair is skipped.
        /// </summary>
        private int _require2XeHeo
        {
            get
            {
                switch (_context.GetThongSoVanBai.KieuChoi)
                {
                    case KieuChoi.DemLa:
                    case KieuChoi.NhatAnTat:
                        return 8;
                    case KieuChoi.TruyenThong:
                        return 3;
                    default:
                        return 5;
                }
            }
        }

        /// <summary>
        /// Upper bound on the smallest card count for the KiemTraHang step in ChonBaiDanh_VeNhat.
        /// No count can be at or below int.MinValue, so for TruyenThong the step never fires. The
        /// default of 5 lets it run once anyone is down to five cards.
        /// </summary>
        private int _require2ChayHang
        {
            get
            {
                switch (_context.GetThongSoVanBai.KieuChoi)
                {
                    case KieuChoi.DemLa:
                    case KieuChoi.NhatAnTat:
                        return 3;
                    case KieuChoi.TruyenThong:
                        return int.MinValue;
                    default:
                        return 5;
                }
            }
        }

        public override void PlayerDanhBai(HitCard h)
        {
            base.PlayerDanhBai(h);
            // The play's size comes off the count of the player who made it; for example, a pair
            // from a player on 13 leaves 11.
            _soLaBaiConLai[h.PlayerHit] -= h.ListCard.Count;
            // Lowers each tracked index while it is in this play, so several consecutive indexes
            // played together move it past all of them. Example: if Le is 51 and the play holds 51
            // and 50, Le ends at 49. Only the current play is checked, so the loop stops once
            // neither index is in it.
            while (h.ListCard.Contains(LaBaiChu_Day) || h.ListCard.Contains(LaBaiChu_Le))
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
            // Clearing these entries takes the played cards out of the pool that
            // KiemTraKhaNangConBai scans.
            foreach (int card in h.ListCard)
            {
                _memoryCard[card] = false;
            }
        }

        /// <summary>
        /// Splits a copy of the current cards with ScanBatDauGame and returns the combination whose
        /// first card is lowest.
        /// </summary>
        public override HitCard DanhLaBaiNhoNhat()
        {
            var laBaiForScan = new List<int>(_danhSachBaiHienTai);
            List<HitCard> baiCoTheDanh = ScanBatDauGame(laBaiForScan);

            // Starts from entry 0 and walks backwards to entry 1. Because of <=, a tie among
            // entries 1 and up goes to the lower index, but entry 0 loses to any later tie.
            // Example: first cards 4, 9, 4 pick entry 2; first cards 5, 4, 4 pick entry 1.
            HitCard baiNhoNhat = baiCoTheDanh[0];
            int minCard = baiCoTheDanh[0].ListCard[0];
            for (int i = baiCoTheDanh.Count - 1; i > 0; i--)
            {
                if (baiCoTheDanh[i].ListCard[0] <= minCard)
                {
                    baiNhoNhat = baiCoTheDanh[i];
                    minCard = baiCoTheDanh[i].ListCard[0];
                }
            }
            return baiNhoNhat;
        }

        /// <summary>
        /// Smallest value in _soLaBaiConLai over every stored player, this one included. It is
        /// int.MaxValue while the dictionary is still empty. Example: counts 13, 7, 2, 10 give 2.
        /// </summary>
        private int SoQuanBaiNhoNhat_AllPlayer
        {
            get
            {
                int min = int.MaxValue;
                foreach (int soBai in _soLaBaiConLai.Values)
                {
                    if (soBai < min)
                        min = soBai;
                }
                return min;
            }
        }

        public override HitCard ChonBaiDanh(HitCard lastCard)
        {
            switch (_context.GetThongSoVanBai.KieuChoi)
            {
                case KieuChoi.DemLa:
                case KieuChoi.NhatAnTat:
                    return ChonBaiDanh_VeNhat(lastCard);
                case KieuChoi.TruyenThong:
                    return ChonBaiDanh_VeNhi(lastCard);
                default:
                    return ChonBaiDanh_VeNhat(lastCard);
            }
        }

        /// <summary>
        /// Returns the combination to answer lastCard with, or to lead with when lastCard is null,
        /// or null to pass. Stages run in order and later ones are skipped once result is set:
        /// first lead shortcuts chosen by the number of combinations, then whole combinations that
        /// beat lastCard, then pieces cut by TachBai.
        /// </summary>
        private HitCard ChonBaiDanh_VeNhat(HitCard lastCard)
        {
            var laBaiForScan = new List<int>(_danhSachBaiHienTai);
            // This is null only when no cards are held, and then the method returns null.
            List<HitCard> scanResult = ScanXuLy(laBaiForScan);

            HitCard result = null;
            // Read once, this smallest table count drives the low-count lead rule, the KiemTraHang
            // step, the single-card rule and the hold-back of high pairs and triples.
            int nhieuBaiNhoNhatNguoiChoi = SoQuanBaiNhoNhat_AllPlayer;
            if (scanResult != null)
            {
                if (lastCard == null)
                {
                    // With one combination left, playing it empties the hand.
                    if (scanResult.Count == 1)
                        return scanResult[0];
                    // With two combinations, the first one in scan order is led if it holds a
                    // tracked index or if KiemTraKhaNangConBai finds nothing higher among others'
                    // cards. That leaves the other combination to go out next.
                    if (scanResult.Count == 2)
                    {
                        foreach (var card in scanResult)
                        {
                            if (card.ListCard.Contains(LaBaiChu_Le) || card.ListCard.Contains(LaBaiChu_Day) || !KiemTraKhaNangConBai(card))
                            {
                                result = card;
                                return result;
                            }
                        }
                    }
                    // Counts the combinations that pass the same unbeatable test. Exactly two
                    // returns the last one found. Otherwise, result keeps the last one found, if
                    // any, and carries into the stages below instead of being cleared.
                    if (scanResult.Count == 3)
                    {
                        int soBaiAnToi = 0;
                        foreach (var card in scanResult)
                        {
                            if (card.ListCard.Contains(LaBaiChu_Le) || card.ListCard.Contains(LaBaiChu_Day) || !KiemTraKhaNangConBai(card))
                            {
                                soBaiAnToi++;
                                result = card;
                            }
                        }
                        if (soBaiAnToi == 2)
                            return result;
                    }
                    // Here each unbeatable combination adds one for every other combination of the
                    // same Type, and result moves to that other combination. A total of exactly
                    // two returns it; as with three, a non-null result is kept otherwise.
                    if (scanResult.Count == 4)
                    {
                        int soBaiAnToi = 0;
                        foreach (var card in scanResult)
                        {
                            if (card.ListCard.Contains(LaBaiChu_Le) || card.ListCard.Contains(LaBaiChu_Day) || !KiemTraKhaNangConBai(card))
                            {
                                foreach (var otherCard in scanResult)
                                {
                                    if (card != otherCard && card.Type == otherCard.Type)
                                    {
                                        soBaiAnToi++;
                                        result = otherCard;
                                    }
                                }
                            }
                        }
                        if (soBaiAnToi == 2)
                            return result;
                    }

                    // When some player, this one included, holds 1 to 3 cards, the lead is the
                    // combination with the smallest MaxCard among those whose Type value differs
                    // from that count. Any result already set takes part in the comparison. Larger
                    // counts leave result as it is.
                    switch (nhieuBaiNhoNhatNguoiChoi)
                    {
                        case 1:
                        case 2:
                        case 3:
                            for (int i = scanResult.Count - 1; i >= 0; i--)
                            {
                                if (scanResult[i].Type != nhieuBaiNhoNhatNguoiChoi)
                                    if (result == null || result.MaxCard > scanResult[i].MaxCard)
                                        result = scanResult[i];
                            }
                            break;
                    }
                }
                // This stage is also reached when leading with nothing chosen, and
                // GameRules.SoSanh then receives a null lastCard.
                if (result == null)
                {
                    // Once the smallest count is at or below _require2ChayHang, the
                    // highest-indexed combination that passes KiemTraHang and beats lastCard is
                    // returned at once.
                    if (nhieuBaiNhoNhatNguoiChoi <= _require2ChayHang)
                    {
                        for (int i = scanResult.Count - 1; i >= 0; i--)
                        {
                            if (GameRules.KiemTraHang(scanResult[i]))
                            {
                                if (GameRules.SoSanh(scanResult[i], lastCard))
                                {
                                    return scanResult[i];
                                }
                            }
                        }
                    }

                    // Against a single while someone holds one card, the beating combination with
                    // the largest MaxCard is chosen; otherwise the smallest beating MaxCard wins.
                    // Example: beaters with MaxCard 30 and 44 give 44 in the first case and 30 in
                    // the second.
                    if (nhieuBaiNhoNhatNguoiChoi == 1 && lastCard != null && lastCard.Type == CardType.LA)
                    {
                        for (int i = scanResult.Count - 1; i >= 0; i--)
                        {
                            if (GameRules.SoSanh(scanResult[i], lastCard))
                            {
                                if (result == null || result.MaxCard < scanResult[i].MaxCard)
                                    result = scanResult[i];
                            }
                        }
                    }
                    else
                    {
                        for (int i = scanResult.Count - 1; i >= 0; i--)
                        {
                            if (GameRules.SoSanh(scanResult[i], lastCard))
                            {
                                if (result == null || result.MaxCard > scanResult[i].MaxCard)
                                    result = scanResult[i];
                            }
                        }
                    }
                }

                // No whole combination beats lastCard, so a piece is cut from a bigger one. This
                // stage reads lastCard.Type, so it expects a play to answer.
                if (result == null)
                {
                    // Against a single, pair or triple, a candidate needs a higher MaxCard and
                    // must be one of these: a DOI or SAM; a Type from SANH to 13; a TU_QUY when
                    // the last player has _require2XeTuQuy_Le cards or fewer; or a Type above 13
                    // when that player has _require2XeDoiThong_Le or fewer. LA combinations are
                    // excluded here, since the whole-combination stage already tried them.
                    if (lastCard.Type == CardType.LA || lastCard.Type == CardType.DOI || lastCard.Type == CardType.SAM)
                    {
                        for (int i = scanResult.Count - 1; i >= 0; i--)
                        {
                            if (scanResult[i].MaxCard > lastCard.MaxCard)
                            {
                                if (scanResult[i].Type == CardType.DOI || scanResult[i].Type == CardType.SAM || (scanResult[i].Type == CardType.TU_QUY && _soLaBaiConLai[lastCard.PlayerHit] <= _require2XeTuQuy_Le) || (scanResult[i].Type >= CardType.SANH && scanResult[i].Type <= 13) || (scanResult[i].Type > 13 && _soLaBaiConLai[lastCard.PlayerHit] <= _require2XeDoiThong_Le))
                                {
                                    // Skips pairs and triples topped above 47 while the smallest
                                    // table count is above _require2XeHeo.
                                    if ((scanResult[i].Type == CardType.DOI || scanResult[i].Type == CardType.SAM) && scanResult[i].MaxCard > 47 && nhieuBaiNhoNhatNguoiChoi > _require2XeHeo)
                                    {
                                        continue;
                                    }
                                    // Among the pieces TachBai returns, the one with the lowest
                                    // MaxCard is kept.
                                    var bTach = TachBai(scanResult[i], lastCard);
                                    if (bTach != null)
                                    {
                                        if (result == null || result.MaxCard > bTach.MaxCard)
                                            result = bTach;
                                    }
                                }
                            }
                        }
                    }
                    // Against a Type from SANH up to 12, any combination with a Type strictly
                    // above SANH and a higher MaxCard is offered to TachBai.
                    if (lastCard.Type >= CardType.SANH && lastCard.Type < 13)
                    {
                        for (int i = scanResult.Count - 1; i >= 0; i--)
                        {
                            if (scanResult[i].Type > CardType.SANH && scanResult[i].MaxCard > lastCard.MaxCard)
                            {
                                var bTach = TachBai(scanResult[i], lastCard);
                                if (bTach != null)
                                {
                                    if (result == null || result.MaxCard > bTach.MaxCard)
                                        result = bTach;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the stages of ChonBaiDanh_VeNhat with these differences. The lead shortcuts test
        /// only the tracked indexes, and there is no case for four combinations. There is no
        /// KiemTraHang step and no largest-beater rule for singles. High pairs and triples are held
        /// back by the last player's count. A play with a SANH-range Type is answered only from
        /// combinations whose Type is at least 3 higher.
        /// </summary>
        private HitCard ChonBaiDanh_VeNhi(HitCard lastCard)
        {
            var laBaiForScan = new List<int>(_danhSachBaiHienTai);
            List<HitCard> scanResult = ScanXuLy(laBaiForScan);

            HitCard result = null;
            int nhieuBaiNhoNhatNguoiChoi = SoQuanBaiNhoNhat_AllPlayer;
            if (scanResult != null)
            {
                if (lastCard == null)
                {
                    if (scanResult.Count == 1)
                        return scanResult[0];
                    if (scanResult.Count == 2)
                    {
                        foreach (var card in scanResult)
                        {
                            if (card.ListCard.Contains(LaBaiChu_Le) || card.ListCard.Contains(LaBaiChu_Day))
                            {
                                result = card;
                                return result;
                            }
                        }
                    }
                    // As in ChonBaiDanh_VeNhat, result keeps the last match when the count is not
                    // two.
                    if (scanResult.Count == 3)
                    {
                        int soBaiAnToi = 0;
                        foreach (var card in scanResult)
                        {
                            if (card.ListCard.Contains(LaBaiChu_Le) || card.ListCard.Contains(LaBaiChu_Day))
                            {
                                soBaiAnToi++;
                                result = card;
                            }
                        }
                        if (soBaiAnToi == 2)
                            return result;
                    }

                    switch (nhieuBaiNhoNhatNguoiChoi)
                    {
                        case 1:
                        case 2:
                        case 3:
                            for (int i = scanResult.Count - 1; i >= 0; i--)
                            {
                                if (scanResult[i].Type != nhieuBaiNhoNhatNguoiChoi)
                                    if (result == null || result.MaxCard > scanResult[i].MaxCard)
                                        result = scanResult[i];
                            }
                            break;
                    }
                }
                // Picks the smallest MaxCard among whole combinations that GameRules.SoSanh says
                // beat lastCard.
                if (result == null)
                {
                    for (int i = scanResult.Count - 1; i >= 0; i--)
                    {
                        if (GameRules.SoSanh(scanResult[i], lastCard))
                        {
                            if (result == null || result.MaxCard > scanResult[i].MaxCard)
                                result = scanResult[i];
                        }
                    }
                }

                if (result == null)
                {
                    if (lastCard.Type == CardType.LA || lastCard.Type == CardType.DOI || lastCard.Type == CardType.SAM)
                    {
                        for (int i = scanResult.Count - 1; i >= 0; i--)
                        {
                            if (scanResult[i].MaxCard > lastCard.MaxCard)
                            {
                                if (scanResult[i].Type == CardType.DOI || scanResult[i].Type == CardType.SAM || (scanResult[i].Type == CardType.TU_QUY && _soLaBaiConLai[lastCard.PlayerHit] <= _require2XeTuQuy_Le) || (scanResult[i].Type >= CardType.SANH && scanResult[i].Type <= 13) || (scanResult[i].Type > 13 && _soLaBaiConLai[lastCard.PlayerHit] <= _require2XeDoiThong_Le))
                                {
                                    // The hold-back for pairs and triples topped above 47 uses the
                                    // card count of whoever played lastCard. Example: TruyenThong
                                    // gives _require2XeHeo 3, so such a pair is cut only once that
                                    // player is down to 3 or fewer.
                                    if ((scanResult[i].Type == CardType.DOI || scanResult[i].Type == CardType.SAM) && scanResult[i].MaxCard > 47 && _soLaBaiConLai[lastCard.PlayerHit] > _require2XeHeo)
                                    {
                                        continue;
                                    }
                                    var bTach = TachBai(scanResult[i], lastCard);
                                    if (bTach != null)
                                    {
                                        if (result == null || result.MaxCard > bTach.MaxCard)
                                            result = bTach;
                                    }
                                }
                            }
                        }
                    }
                    if (lastCard.Type >= CardType.SANH && lastCard.Type < 13)
                    {
                        for (int i = scanResult.Count - 1; i >= 0; i--)
                        {
                            // Example: against Type 7, only combinations of Type 10 or more with a
                            // higher MaxCard are tried.
                            if (scanResult[i].Type - lastCard.Type >= 3 && scanResult[i].MaxCard > lastCard.MaxCard)
                            {
                                var bTach = TachBai(scanResult[i], lastCard);
                                if (bTach != null)
                                {
                                    if (result == null || result.MaxCard > bTach.MaxCard)
                                        result = bTach;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Cuts from baiTach a play of lastCard's Type that beats it, or returns null when none
        /// fits. Sorting baiTach.ListCard in place makes positions ascend for every branch below,
        /// and it also reorders the combination held in the caller's scan list.
        /// </summary>
        private HitCard TachBai(HitCard baiTach, HitCard lastCard)
        {
            // A piece can never have more cards than its source.
            if (baiTach.ListCard.Count < lastCard.ListCard.Count)
                return null;
            // An equal size and Type needs no cutting, because every caller has already checked
            // that MaxCard is higher.
            if (baiTach.ListCard.Count == lastCard.ListCard.Count && baiTach.Type == lastCard.Type)
                return baiTach;
            baiTach.ListCard.Sort();
            switch (lastCard.Type)
            {
                case CardType.LA:
                    //bài lẻ: tách 1 lá bài trừ lá cuối cùng. Đảm bảo quân sẽ đánh 2, 3
                    if (baiTach.Type >= CardType.SANH && baiTach.Type <= 13)
                    {
                        // The first loop skips the three lowest cards and returns the lowest
                        // beating card at index 3 or above. Since the cards are sorted, the second
                        // loop finds something only when the first had nothing to examine, as with
                        // a three-card source, and it then takes the highest beating card.
                        // Example: sorted 10, 14, 18 against MaxCard 12 yields 18.
                        for (int i = 3; i < baiTach.ListCard.Count; i++)
                        {
                            int card = baiTach.ListCard[i];
                            if (card > lastCard.MaxCard)
                            {
                                return new HitCard(lastCard.Type, card, _index, new List<int>() { card });
                            }
                        }
                        for (int i = baiTach.ListCard.Count - 1; i >= 0; i--)
                        {
                            int card = baiTach.ListCard[i];
                            if (card > lastCard.MaxCard)
                            {
                                return new HitCard(lastCard.Type, card, _index, new List<int>() { card });
                            }
                        }
                    }
                    else
                    {
                        // For any other source shape, the lowest beating card is returned.
                        foreach (int i in baiTach.ListCard)
                        {
                            if (i > lastCard.MaxCard)
                            {
                                return new HitCard(lastCard.Type, i, _index, new List<int>() { i });
                            }
                        }
                    }
                    break;
                case CardType.DOI:
                    // From a triple or TU_QUY, the lowest card is paired with the first card at
                    // index 1 or later that is above lastCard's MaxCard.
                    if (baiTach.Type == CardType.SAM || baiTach.Type == CardType.TU_QUY)
                    {
                        for (int i = 1; i < baiTach.ListCard.Count; i++)
                        {
                            int card = baiTach.ListCard[i];
                            if (card > lastCard.MaxCard)
                            {
                                return new HitCard(lastCard.Type,
                                    card,
                                    _index,
                                    new List<int>() { baiTach.ListCard[0], card });
                            }
                        }
                    }
                    // For a Type above 14, cards are paired by position 2i and 2i+1, and the first
                    // pair whose upper card beats is returned. Example: sorted 8, 9, 12, 13, 16,
                    // 17 against MaxCard 11 gives 12, 13.
                    if (baiTach.Type > 14)
                    {
                        for (int i = 0; i < baiTach.ListCard.Count / 2; i++)
                        {
                            int card = baiTach.ListCard[i * 2 + 1];
                            if (card > lastCard.MaxCard)
                            {
                                return new HitCard(lastCard.Type,
                                    card,
                                    _index,
                                    new List<int>() { baiTach.ListCard[i * 2], baiTach.ListCard[i * 2 + 1] });
                            }
                        }
                    }
                    break;
                case CardType.SAM:
                    //bài 3: CHỈ CÓ TỨ QUÝ tách được (lẻ lớn)
                    if (baiTach.Type == CardType.TU_QUY)
                    {
                        // The first two cards plus the first beating card at index 2 or later form
                        // the result.
                        for (int i = 2; i < baiTach.ListCard.Count; i++)
                        {
                            int card = baiTach.ListCard[i];
                            if (card > lastCard.MaxCard)
                            {
                                return new HitCard(lastCard.Type,
                                    card,
                                    _index,
                                    new List<int>() { baiTach.ListCard[0], baiTach.ListCard[1], card });
                            }
                        }
                    }
                    break;
                // Against a TU_QUY, baiTach is returned whole once it has at least as many cards.
                case CardType.TU_QUY:
                    return baiTach;
                case CardType.SANH:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                    //bài sảnh: mọi trường hợp. kể cả trường hợp đánh tắt sảnh trúng vào quân đầu tiên
                    if (baiTach.Type < CardType.SANH)
                        return null;
                    if (baiTach.Type <= 13)
                    {
                        // Slides a window of lastCard's length up baiTach and returns the first
                        // window whose top card beats. Example: against three cards with MaxCard
                        // 20 and sorted 12, 16, 19, 23, 27, the window ending at 19 fails and 16,
                        // 19, 23 is returned.
                        for (int i = lastCard.ListCard.Count - 1; i < baiTach.ListCard.Count; i++)
                        {
                            int card = baiTach.ListCard[i];
                            if (card > lastCard.MaxCard)
                            {
                                var quanBaiTach = new List<int>();
                                for (int j = i; j >= i - lastCard.ListCard.Count + 1; j--)
                                {
                                    quanBaiTach.Add(baiTach.ListCard[j]);
                                }
                                quanBaiTach.Sort();
                                return new HitCard(lastCard.Type, _index, quanBaiTach);
                            }
                        }
                    }
                    else if (lastCard.Type - 2 <= baiTach.Type - 12)
                    {
                        // Reached for a Type above 13 only when lastCard.Type - 2 <= baiTach.Type
                        // - 12. Pair i gives its upper card as the top, and each pair before it
                        // gives its lower card, for lastCard's count of cards in all. The search
                        // starts at pair lastCard.Type - 3.
                        for (int i = lastCard.Type - 3; i < baiTach.ListCard.Count / 2; i++)
                        {
                            int card = baiTach.ListCard[i * 2 + 1];
                            if (card > lastCard.MaxCard)
                            {
                                var quanBaiTach = new List<int>();
                                quanBaiTach.Add(card);
                                for (int j = i - 1; j >= i - lastCard.ListCard.Count + 1; j--)
                                {
                                    quanBaiTach.Add(baiTach.ListCard[j * 2]);
                                }
                                quanBaiTach.Sort();
                                return new HitCard(lastCard.Type,
                                    card,
                                    _index,
                                    quanBaiTach);
                            }
                        }
                    }
                    break;
                case 15:
                    //bài 4 đôi thông: mọi trường hợp phải lọc. riêng trường hợp tắt bài phải coi đôi sau. VD 33446688aa10
                    if (baiTach.Type != 16)
                        return null;
                    for (int i = lastCard.ListCard.Count - 1; i < baiTach.ListCard.Count; i++)
                    {
                        int card = baiTach.ListCard[i];
                        if (card > lastCard.MaxCard)
                        {
                            var quanBaiTach = new List<int>();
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
            return null;
        }

        /// <summary>
        /// Returns true when QuetBai.Scan forms a combination with a higher MaxCard than h from
        /// cards that are neither played nor in this player's hand. Those cards are pooled across
        /// all other players, so true does not mean a single player can answer h.
        /// </summary>
        private bool KiemTraKhaNangConBai(HitCard h)
        {
            var listCurrent = new List<int>();
            for (int i = 0; i < 52; i++)
            {
                if (_memoryCard[i] && !_danhSachBaiHienTai.Contains(i))
                    listCurrent.Add(i);
            }
            if (h != null && h.ListCard.Count > 0)
                foreach (var card in h.ListCard)
                {
                    // Removing h's cards keeps them out of the pool. For a combination taken from
                    // this player's own cards, they were already excluded.
                    listCurrent.Remove(card);
                }
            List<HitCard> baiScanDuoc = QuetBai.Scan(listCurrent, h);

            if (baiScanDuoc.Count > 0)
                foreach (var card in baiScanDuoc)
                {
                    if (card.MaxCard > h.MaxCard)
                    {
                        return true;
                    }
                }
            return false;
        }

        /// <summary>
        /// Wraps a bare Type in a HitCard built with 0 and a null card list, then runs the check
        /// above on it.
        /// </summary>
        private bool KiemTraKhaNangConBai(int type)
        {
            var card = new HitCard(type, 0, null);
            return KiemTraKhaNangConBai(card);
        }

        /// <summary>
        /// Sorts danhSachQuanBai in place and fills result in a fixed order: QuetDoiThong with 5
        /// and 4, TU_QUY, QuetDoiThong with 3, QuetDay from 12 down to 3, then SAM, DOI and LA.
        /// Every helper gets the same list by ref, so what one leaves in it is what the next one
        /// scans.
        /// </summary>
        private List<HitCard> ScanBatDauGame(List<int> danhSachQuanBai)
        {
            // An empty list gives null rather than an empty result, which callers treat as having
            // nothing to play.
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }

            List<HitCard> result = new List<HitCard>();

            danhSachQuanBai.Sort();
            result.AddRange(QuetBai.QuetDoiThong(5, ref danhSachQuanBai));
            result.AddRange(QuetBai.QuetDoiThong(4, ref danhSachQuanBai));
            result.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));          //TQ
            result.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));
            for (int i = 12; i >= 3; i--)                                        //Day
            {
                result.AddRange(QuetBai.QuetDay(i, ref danhSachQuanBai));
            }
            result.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));          //Bộ 3
            result.AddRange(QuetBai.QuetKhap(CardType.DOI, ref danhSachQuanBai));          //Đôi
            result.AddRange(QuetBai.QuetKhap(CardType.LA, ref danhSachQuanBai));          //Lẻ
            return result;
        }

        /// <summary>
        /// Runs the same steps in the same order as ScanBatDauGame. DanhLaBaiNhoNhat uses that
        /// method and both ChonBaiDanh paths use this one, so either can be changed without
        /// affecting the other.
        /// </summary>
        private List<HitCard> ScanXuLy(List<int> danhSachQuanBai)
        {
            if (danhSachQuanBai.Count < 1)
            {
                return null;
            }

            List<HitCard> result = new List<HitCard>();

            danhSachQuanBai.Sort();
            result.AddRange(QuetBai.QuetDoiThong(5, ref danhSachQuanBai));
            result.AddRange(QuetBai.QuetDoiThong(4, ref danhSachQuanBai));
            result.AddRange(QuetBai.QuetKhap(CardType.TU_QUY, ref danhSachQuanBai));          //TQ
            result.AddRange(QuetBai.QuetDoiThong(3, ref danhSachQuanBai));
            for (int i = 12; i >= 3; i--)                                        //Day
            {
                result.AddRange(QuetBai.QuetDay(i, ref danhSachQuanBai));
            }
            result.AddRange(QuetBai.QuetKhap(CardType.SAM, ref danhSachQuanBai));          //Bộ 3
            result.AddRange(QuetBai.QuetKhap(CardType.DOI, ref danhSachQuanBai));          //Đôi
            result.AddRange(QuetBai.QuetKhap(CardType.LA, ref danhSachQuanBai));          //Lẻ
            return result;
        }
    }
}
