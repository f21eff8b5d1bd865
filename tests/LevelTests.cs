/*
 * Checks LevelManager's mapping between chip counts and levels, its level-change texts and
 * notices, the stakes for each mode, and the rewards Parameters scales by the player's level. Pure
 * calculations are called directly. Anything that reads prefs or language texts, or creates notice
 * objects, runs inside Engine.Run after TestEnv.Fresh resets the stored data.
 */
using System.Linq;
using Config;
using TienLen;
using TienLen.NgonNgu;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Theory]
    [InlineData(390L, 1)]                 // a level starts at its floor
    [InlineData(20000000000000L, 10)]     // past the last floor
    public void MoneyToLevel(long money, int level)
    {
        // 390 chips sit exactly on level 1's floor. Any amount above the last floor stays at level
        // 10.
        Assert.Equal(level, LevelManager.MoneyToLevel(money));
    }

    [Theory]
    [InlineData(5000L, 1, "+", 2)]
    [InlineData(100L, 2, "-", 0)]
    [InlineData(5000L, 2, "", -1)]
    public void CheckLevelUp_names_the_new_level(long money, int levelNow, string sign, int level)
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            // A level of -1 marks no change, so the expected text is empty. Otherwise it is the
            // sign for up or down followed by the level's name.
            string expected = level < 0 ? "" : sign + NgonNguFactory.Instance.Level(level);
            Assert.Equal(expected, LevelManager.CheckLevelUp(money, levelNow));
        });
    }

    [Theory]
    [InlineData(KieuChoi.DemLa, new long[] { 30, 50, 70 })]
    [InlineData(KieuChoi.NhatAnTat, new long[] { 300, 455, 600 })]
    [InlineData(KieuChoi.TruyenThong, new long[] { 300, 400, 500 })]
    public void GetMoneyBet_gives_the_stakes_of_the_level_ascending(KieuChoi mode, long[] stakes)
    {
        Assert.Equal(stakes, LevelManager.GetMoneyBet(5000, mode).Select(m => (long)m));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(3)]
    public void RandomMoneyAtLevel_stays_in_the_level(int level)
    {
        TestEnv.Fresh(7);
        Engine.Run(() =>
        {
            for (int i = 0; i < 50; i++)
            {
                long money = LevelManager.RandomMoneyAtLevel(level);
                // Each random amount must map back to the level it was drawn for and be at least
                // 200 chips, even at level 0.
                Assert.Equal(level, LevelManager.MoneyToLevel(money));
                Assert.True(money >= 200);
            }
        });
    }

    [Fact]
    public void XuLyLevelUp_stores_the_level_and_tells_the_player()
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            var canvas = new GameObject("CanvasNoti");
            int up = 0, down = 0, any = 0;
            ZPlayerPrefs.SetLong("chipPlayer", 5000);
            // The callbacks are any change, level up, then level down. From 5000 chips the stored
            // level becomes 2, and dropping to 100 chips takes it to 0.
            LevelManager.XuLyLevelUp(() => any++, () => up++, () => down++);
            Assert.Equal(2, PlayerPrefs.GetInt("level"));
            ZPlayerPrefs.SetLong("chipPlayer", 100);
            LevelManager.XuLyLevelUp(() => any++, () => up++, () => down++);
            LevelManager.XuLyLevelUp(() => any++, () => up++, () => down++); // no change, no notice
            Assert.Equal(0, PlayerPrefs.GetInt("level"));
            // The repeated call finds the level unchanged, so there is one up, one down and two
            // changes in all. Each notice adds one child to CanvasNoti.
            Assert.Equal((1, 1, 2), (up, down, any));
            Assert.Equal(2, canvas.transform.childCount);
        });
    }

    [Theory]
    [InlineData(5000L, 500L, 250L)]
    [InlineData(7000000000000L, 500000000L, 250000000L)] // level 10 is paid as level 9
    public void Parameters_pay_by_the_players_level(long chips, long video, long dealer)
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            new GameObject("CanvasOverLay"); // so many chips unlock the rich-player achievements, with a notice
            ZPlayerPrefs.SetLong("chipPlayer", chips);
            var p = new Parameters();
            Assert.Equal(video, (long)p.VideoSalary);
            Assert.Equal(dealer, (long)p.DealerSalary);
            // The Tet bonus is drawn between two and four times the video reward.
            Assert.InRange((long)p.ThuongTetSalary, 2 * video, 4 * video);
        });
    }

    [Fact]
    public void GetCardSalary_by_pack_or_ten_times_the_value()
    {
        var p = new Parameters();
        Assert.Equal(10000000L, (long)p.GetCardSalary("50k"));
        Assert.Equal(15000L, (long)p.GetCardSalary(10000L));
        Assert.Equal(30000L, (long)p.GetCardSalary(3000L));
    }
}
