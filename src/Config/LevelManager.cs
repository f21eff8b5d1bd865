/*
 * Maps a player's chip count to a level from 0 to 10 and derives per-level data from it: the
 * localized level name, a random chip amount inside a level's band, and the three bet amounts
 * offered for a play mode. XuLyLevelUp compares the level computed from the stored chips with the
 * level last saved in PlayerPrefs, then saves the new level and shows a notice.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TienLen;
using TienLen.NgonNgu;
using UnityEngine;

namespace Config
{
    class LevelManager
    {
        /// <summary>
        /// Each bet table has 11 rows, one for every index MoneyToLevel can return, so the row
        /// lookup in GetMoneyBet stays in range.
        /// </summary>
        static readonly ObscuredLong[,] _dem_la_money_bet = new ObscuredLong[,]
        {
              { 1,2,3},
              { 3,5,7},
              {30,50,70},
              {300,500,700},
              {3000,5000,7000},
              {30000,50000,70000},
              {300000,500000,700000},
              {3000000,5000000,7000000},
              {30000000,50000000,70000000},
              {30000000,50000000,70000000},
              {30000000,50000000,70000000}
        };
        static readonly ObscuredLong[,] _nhat_an_tat_money_bet = new ObscuredLong[,]
        {
              {26,20,13},
              {60,46,30},
              {600,455,300},
              {6000,4550,3000},
              {60000,45500,30000},
              {600000,455000,300000},
              {6000000,4550000,3000000},
              {60000000,45500000,30000000},
              {600000000,455000000,300000000},
              {600000000,455000000,300000000},
              {600000000,455000000,300000000}
        };

        static readonly ObscuredLong[,] _truyen_thong_money_bet = new ObscuredLong[,]
        {
              {26,20,13},
              {50,40,30},
              {500,400,300},
              {5000,4000,3000},
              {50000,40000,30000},
              {500000,400000,300000},
              {5000000,4000000,3000000},
              {50000000,40000000,30000000},
              {500000000,400000000,300000000},
              {500000000,400000000,300000000},
              {500000000,400000000,300000000}
        };

        /// <summary>
        /// Exclusive upper bound of each level's chip band; level i runs from the previous entry up
        /// to, but not including, entry i.
        /// </summary>
        static ObscuredLong[] _Money_Level = new ObscuredLong[]
        {
              390L,
              1365L,
              22750L,
              364000L,
              5915000L,
              95550000L,
                1547000000L,
                25025000000L,
                404950000000L,
                6552000000000L,
                10601500000000L
        };

        public static int MoneyToLevel(ObscuredLong money)
        {
            // Stops at the first bound above money: 1000 chips passes 390 and stops at 1365,
            // giving level 1.
            for (int i = 0; i < _Money_Level.Length; i++)
            {
                if (money < _Money_Level[i])
                    return i;
            }
            // Money at or above the last bound is capped at level 10.
            return _Money_Level.Length - 1;
        }

        public static string MoneyToLevelName(ObscuredLong money)
        {
            int level = MoneyToLevel(money);
            return NgonNguFactory.Instance.Level(level);
        }

        /// <summary>
        /// Returns the level name prefixed with "+" when money now maps above levelNow, "-" when
        /// below, or an empty string when equal; XuLyLevelUp reads that first character.
        /// </summary>
        public static string CheckLevelUp(ObscuredLong money, int levelNow)
        {
            int level = MoneyToLevel(money);
            if (levelNow < level)
            {
                return "+" + NgonNguFactory.Instance.Level(level);
            }
            if (levelNow > level)
            {
                return "-" + NgonNguFactory.Instance.Level(level);
            }
            return string.Empty;
        }

        public static ObscuredLong RandomMoneyAtLevel(int level)
        {
            // Picks chips between the previous level's bound and this level's bound, with level 0
            // starting at 200; level 3 gives 22750 to 364000. level must be 0 to 10 or the array
            // index throws.
            return (long)Random.Range((long)(level > 0 ? _Money_Level[level - 1] : 200), (long)_Money_Level[level]);
        }

        public static ObscuredLong[] GetMoneyBet(ObscuredLong money, KieuChoi kc)
        {
            int level = MoneyToLevel(money);
            ObscuredLong[] result = new ObscuredLong[3];
            // Bets come back in ascending order: DemLa columns are stored ascending, while
            // NhatAnTat and TruyenThong columns are stored descending and read in reverse, so
            // NhatAnTat at level 1 gives 30, 46, 60. Other modes leave all three entries at their
            // default.
            switch (kc)
            {
                case KieuChoi.DemLa:
                    result[0] = _dem_la_money_bet[level, 0];
                    result[1] = _dem_la_money_bet[level, 1];
                    result[2] = _dem_la_money_bet[level, 2];
                    break;
                case KieuChoi.NhatAnTat:
                    result[0] = _nhat_an_tat_money_bet[level, 2];
                    result[1] = _nhat_an_tat_money_bet[level, 1];
                    result[2] = _nhat_an_tat_money_bet[level, 0];
                    break;
                case KieuChoi.TruyenThong:
                    result[0] = _truyen_thong_money_bet[level, 2];
                    result[1] = _truyen_thong_money_bet[level, 1];
                    result[2] = _truyen_thong_money_bet[level, 0];
                    break;
            }
            return result;
        }

        public static void XuLyLevelUp(System.Action act = null, System.Action actUp = null, System.Action actDown = null)
        {
            // PlayerPrefs.GetInt returns 0 while "level" has never been saved, so a player holding
            // 390 chips or more gets a level-up notice.
            var str = CheckLevelUp(ZPlayerPrefs.GetLong("chipPlayer"), PlayerPrefs.GetInt("level"));
            if (str != string.Empty)
            {
                var sign = str[0];
                str = str.Remove(0, 1);
                // The new level is saved before the notice and callbacks run, so the next call
                // sees no change.
                PlayerPrefs.SetInt("level", MoneyToLevel(ZPlayerPrefs.GetLong("chipPlayer")));
                PlayerPrefs.Save();
                if (sign == '+')
                {
                    NotiBoard.OpenNoti(NgonNguFactory.Instance.LevelUp + " \n<color=#ffa500ff>" + str + "</color>", NgonNguFactory.Instance.Congratulation);
                    if (actUp != null)
                        actUp();
                }
                else
                {
                    NotiBoard.OpenNoti(NgonNguFactory.Instance.LevelDown + " \n <color=#ffa500ff>" + str + "</color>", NgonNguFactory.Instance.Aww);
                    if (actDown != null)
                        actDown();
                }
                // act runs after either actUp or actDown; when the level is unchanged, no callback
                // runs.
                if (act != null)
                    act();
            }
        }
    }
}
