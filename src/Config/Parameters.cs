/*
 * Holds fixed reward amounts and looks up the ones that depend on the player's level, which is
 * recomputed on each read from the "chipPlayer" value through LevelManager.MoneyToLevel. Card
 * rewards go through two lookups: a purchase id to a card value, then that card value to the chips
 * granted.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Config
{
    class Parameters
    {
        #region Get trong file Parameters
        ObscuredLong[] dealerSalary;
        ObscuredLong _giftXu;
        ObscuredLong firstSalary;
        ObscuredLong[] _Video_Salary;
        #endregion

        /// <summary>
        /// Maps a card value to the chips granted: 10000 gives 15000, and 500000 gives
        /// 150000000000.
        /// </summary>
        Dictionary<ObscuredLong, ObscuredLong> cardSalary;

        private Dictionary<string, ObscuredLong> _idIAP2Value;

        public ObscuredLong DealerSalary
        { get { return GetSalaryDealer(); } }

        public ObscuredLong FirstSalary
        { get { return firstSalary; } }

        public ObscuredLong VideoSalary
        { get { return GetSalaryVideo(); } }

        public ObscuredLong ThuongTetSalary
        {
            get
            {
                // Random amount between two and four times the current video reward; at level 1
                // the reward is 50, giving 100 to 200.
                return (ObscuredLong)(long)Random.Range(GetSalaryVideo() * 2, GetSalaryVideo() * 4);
            }
        }

        public Parameters()
        {
            dealerSalary = new ObscuredLong[] 
            { 
                15,25,250,2500,25000,250000,2500000,25000000,250000000, 250000000
            };

            _giftXu = 200;
            firstSalary = 100;

            _Video_Salary = new ObscuredLong[]
            {
                30, 50, 500, 5000, 50000, 500000, 5000000, 50000000, 500000000, 500000000
            };

            cardSalary = new Dictionary<ObscuredLong, ObscuredLong>
            {
                {10000,15000},
                {20000,350000},
                {50000,10000000},
                {100000,225000000},
                {200000,5000000000},
                {500000,150000000000}
            };

            _idIAP2Value = new Dictionary<string, ObscuredLong>() {
                { "10k",10000 },
                { "20k",20000 },
                { "50k",50000 },
                { "100k",100000 },
                { "200k",200000 },
                { "500k",500000 },
            };
        }

        public ObscuredLong GetCardSalary(string id)
        {
            // Goes from id to card value, then to chips: "10k" gives 10000, then 15000. An id
            // missing from either dictionary throws KeyNotFoundException.
            return cardSalary[_idIAP2Value[id]];
        }

        public ObscuredLong GetCardSalary(ObscuredLong cardValue)
        {
            if (cardSalary.ContainsKey(cardValue))
                return cardSalary[cardValue];
            // Values not in the table fall back to ten times the card value, so 30000 gives
            // 300000.
            return cardValue * 10;
        }

        ObscuredLong GetSalaryVideo()
        {
            var lvl = LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("chipPlayer"));
            // The salary tables have 10 entries but MoneyToLevel can return 10, so level 10 is
            // clamped to index 9.
            if (lvl >= _Video_Salary.Length)
                lvl = _Video_Salary.Length - 1;
            return _Video_Salary[lvl];
        }

        ObscuredLong GetSalaryDealer()
        {
            var lvl = LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("chipPlayer"));
            if (lvl >= dealerSalary.Length)
                lvl = dealerSalary.Length - 1;
            return dealerSalary[lvl];
        }
    }
}
