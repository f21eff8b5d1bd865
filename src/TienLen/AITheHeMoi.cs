/*
 * Holds an AI player's hand as integer card codes, plus the combinations played so far. Each
 * decision copies the hand and lets QuetBai.Scan group it into HitCard combinations. It then picks
 * either the one with the smallest first card for a lead, or the first combination from the end of
 * the scan that GameRules.SoSanh accepts against the last play. Cards passed to RefreshDanhSachBai
 * leave the hand, and TaoVanBaiMoi swaps in a new hand and clears the history.
 */
using System.Collections.Generic;
using CaldeLix;
using UnityEngine;

namespace TienLen
{
    public class AITheHeMoi
    {
        protected float _thoiGianChoToiDa;
        protected Enviroment _context;
        protected int _index;


        protected List<int> _danhSachBaiHienTai = new List<int>();
        protected List<HitCard> _danhSachBaiDaDanh = new List<HitCard>();

        /// <summary>
        /// Keeps the caller's list by reference, so removals in RefreshDanhSachBai also change that
        /// list.
        /// </summary>
        public AITheHeMoi(int indexPlayer,float thoiGianMax, Enviroment context, List<int> dsHienTai)
        {
            _thoiGianChoToiDa = thoiGianMax;
            _context = context;
            _danhSachBaiHienTai = dsHienTai;
            _index = indexPlayer;
        }

        public virtual void TaoVanBaiMoi(List<int> dsHienTai)
        {
            _danhSachBaiHienTai = dsHienTai;
            _danhSachBaiDaDanh = new List<HitCard>();
        }

        public void RefreshDanhSachBai(List<int> dsBiLoai)
        {
            foreach (int i in dsBiLoai)
            {
                _danhSachBaiHienTai.Remove(i);
            }
        }

        public virtual void PlayerDanhBai(HitCard h)
        {
            _danhSachBaiDaDanh.Add(h);
        }

        /// <summary>
        /// Returns the combination whose first card code is smallest. Because the loop walks down
        /// to index 1 using &lt;=, ties go to the lowest index; e.g. first cards 5, 3, 3 give index
        /// 1. Expects the scan to yield at least one non-empty combination.
        /// </summary>
        public virtual HitCard DanhLaBaiNhoNhat()
        {

            List<int> remainCard = new List<int>(_danhSachBaiHienTai);
            List<HitCard> cardList = QuetBai.Scan(remainCard);
            HitCard minCard = cardList[0];
            int minGroup = cardList[0].ListCard[0];
            for (int i = cardList.Count - 1; i > 0; i--)
            {
                if (cardList[i].ListCard[0] <= minGroup)
                {
                    minCard = cardList[i];
                    minGroup = cardList[i].ListCard[0];
                }
            }
            return minCard;
        }
        public virtual HitCard DanhLaBaiDauTien()
        {
            List<int> remainCard = new List<int>(_danhSachBaiHienTai);
            List<HitCard> cardList = QuetBai.Scan(remainCard);
            HitCard minCard = cardList[0];
            int minGroup = cardList[0].ListCard[0];
            for (int i = cardList.Count - 1; i > 0; i--)
            {
                if (cardList[i].ListCard[0] <= minGroup)
                {
                    minCard = cardList[i];
                    minGroup = cardList[i].ListCard[0];
                }
            }
            return minCard;
        }
        public virtual HitCard ChonBaiDanh(HitCard lastCard)
        {
            List<int> remainCard = new List<int>(_danhSachBaiHienTai);
            List<HitCard> list_card = QuetBai.Scan(remainCard);
            if (list_card != null)
            {
                // Checks from the end of the scan and returns the first combination that beats
                // lastCard, or null if none does.
                for (int i = list_card.Count - 1; i >= 0; i--)
                {
                    if (GameRules.SoSanh(list_card[i], lastCard))
                    {
                        return list_card[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the ChonBaiDanh pick, which may come from an override, only if SoSanh accepts it
        /// against lastCard; otherwise returns null.
        /// </summary>
        public HitCard SuyNghiDanh(HitCard lastCard)
        {
            HitCard card = ChonBaiDanh(lastCard);
            if (card != null && GameRules.SoSanh(card, lastCard))
            {
                return card;
            }
            else
            {
                card = null;
            }

            return null;
        }

    }
}
