/*
 * Tests GameProgress: its win, loss and cóng streak counters, the colon-separated text it saves
 * and reads back, and MergeWith, which keeps whichever record holds more chips. GameManagerTests
 * checks that a losing streak unlocks achievement tiers and that the two threshold tables agree.
 * Tests that touch saved data first call TestEnv.Fresh for a new data folder and GameManager
 * instance, then work inside Engine.Run. The FromString tests parse text only and skip that setup.
 */
using System;
using System.Linq;
using TienLen;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    // 18 fields: tag, chips, play time, watch time, avatar, name, first run, device id, stars,
    // firsts, win streak, loss streak, chặt heo, cóng streak, black heo, games, top-ups, ms played.
    const string Cloud = "GPv3:8000:0:0:9:Cloud:1:device12345:0:2:0:0:0:0:0:5:100:1000";

    /// <summary>
    /// Trace of the second row: ranks 5, 6, 5 each count as a loss and a cóng, so both streaks
    /// reach 3 and no first place is added. The games count always equals the number of ranks
    /// passed.
    /// </summary>
    [Theory]
    [InlineData(new[] { 1, 52 }, 2, 0, 0, 2)]    // first places, ăn trắng included
    [InlineData(new[] { 5, 6, 5 }, 0, 3, 3, 0)]  // cóng and ăn-trắng losses
    [InlineData(new[] { 5, 4 }, 0, 2, 0, 0)]     // a last place ends the cóng streak only
    [InlineData(new[] { 4, 3 }, 0, 0, 0, 0)]     // a middle place ends every streak
    public void SetGameProgress_keeps_the_streaks(int[] ranks, int wins, int losses, int cong, int firsts)
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            var gp = new GameProgress();
            foreach (int r in ranks)
                gp.SetGameProgress(r, 0, 0);
            Assert.Equal((wins, losses, cong, firsts, ranks.Length),
                (gp.SoVanThangLienTiep, gp.SoVanThuaLienTiep, gp.SoLanCongLienTiep, gp.SoVanThang, gp.SoVanBaiDaChoi));
        });
    }

    [Fact]
    public void Saved_progress_loads_back_and_restores_the_keys()
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            // The chips set here come back as the second field of ToString, which is what the
            // StartsWith check below relies on.
            ZPlayerPrefs.SetLong("chipPlayer", 5000);
            ZPlayerPrefs.SetString("playerName", "An");
            var gp = new GameProgress();
            // The second and third arguments add up as chặt heo and black heo counts, as the tuple
            // check further down shows (2 and 1).
            gp.SetGameProgress(1, 2, 1);
            gp.Achievement(3);
            gp.Achievement(14);
            Assert.StartsWith("GPv3:5000:", gp.ToString());
            gp.SaveToDisk();
            // The name is changed after saving so the check below can show that LoadFromDisk
            // writes the saved keys back.
            ZPlayerPrefs.SetString("playerName", "Binh");
            var back = GameProgress.LoadFromDisk();
            Assert.Equal("An", ZPlayerPrefs.GetString("playerName"));
            Assert.Equal((1, 1, 2, 1, 1), (back.SoVanThang, back.SoVanThangLienTiep, back.SoLanChatHeo, back.SoLanChatHeoDen, back.SoVanBaiDaChoi));
            Assert.True(back.HadAch(3) && back.HadAch(14) && !back.HadAch(4));
        });
    }

    /// <summary>
    /// Neither text is accepted: one lacks the tag and the other has too few fields, so both give
    /// an empty record.
    /// </summary>
    [Theory]
    [InlineData("hello")]
    [InlineData("GPv3:1:2:3")]
    public void FromString_gives_a_blank_progress_for_text_it_does_not_know(string text)
    {
        Assert.Equal(0, GameProgress.FromString(text).SoVanBaiDaChoi);
        Assert.InRange(GameProgress.FromString(text).TotalPlayingTime.TotalMinutes, 0, 1);   // counted from now
    }

    [Fact]
    public void FromString_throws_on_a_bad_number()
    {
        // A field that is not a number throws here instead of falling back to an empty record.
        Assert.Throws<FormatException>(() => GameProgress.FromString(Cloud.Replace(":8000:", ":lots:")));
    }

    [Fact]
    public void FromString_keeps_the_achievements_before_a_bad_one()
    {
        // Achievement ids follow the 18 fields, separated by dashes. Reading stops at "x", so 3 is
        // kept and 14, which comes after it, is lost.
        var gp = GameProgress.FromString(Cloud + ":3-x-14-");
        Assert.Equal(5, gp.SoVanBaiDaChoi);
        Assert.True(gp.HadAch(3));
        Assert.False(gp.HadAch(14));
    }

    /// <summary>
    /// The cloud record has 8000 chips. Local 5000 is less, so the cloud name, chips, avatar 9 and
    /// 5 games are taken and a reload offer appears. Local 9000 is more, so nothing is taken. The
    /// top-up total of 300 beats the cloud's 100 either way.
    /// </summary>
    [Theory]
    [InlineData(5000L, true)]
    [InlineData(9000L, false)]
    public void MergeWith_takes_the_record_with_more_chips(long localChips, bool merged)
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            // The reload offer is counted as a child of this object.
            var canvas = new GameObject("CanvasNoti");
            ZPlayerPrefs.SetLong("chipPlayer", localChips);
            ZPlayerPrefs.SetString("playerName", "Local");
            ZPlayerPrefs.SetFloat("soTienNapCard", 300);
            var local = new GameProgress();
            local.MergeWith(GameProgress.FromString(Cloud));
            Assert.Equal(merged ? "Cloud" : "Local", ZPlayerPrefs.GetString("playerName"));
            Assert.Equal(merged ? 8000 : localChips, ZPlayerPrefs.GetLong("chipPlayer"));
            Assert.Equal(merged ? 9 : 0, ZPlayerPrefs.GetInt("nameAvatar"));
            Assert.Equal(merged ? 5 : 0, local.SoVanBaiDaChoi);
            Assert.Equal(300.0, local.SoTienDaNap); // the larger top-up total stays
            Assert.Equal(merged ? 1 : 0, canvas.transform.childCount); // the reload offer
            Assert.False(Switcher.Get("first_run"));
        });
    }
}

public class GameManagerTests
{
    [Fact]
    public void A_losing_streak_unlocks_its_tiers()
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            var overlay = new GameObject("CanvasOverLay");
            var gm = GameManager.Instance;
            // The earlier state of 23 and 24 is recorded, so the checks hold whether or not the
            // fresh instance already had them.
            bool had23 = gm.HadAch(23), had24 = gm.HadAch(24);
            // A second place resets the losing streak, so the three last places below count from
            // zero.
            gm.FinishMatch(2, 0, 0); // streaks back to 0
            for (int i = 0; i < 3; i++)
                gm.FinishMatch(4, 0, 0);
            Assert.Equal(3.0, gm.GetCurrent(23));
            // The streak is only 3 here, so this quiet unlock leaves 24 as it was.
            gm.UnlockAchievementWithoutNoti(24); // needs 5
            Assert.Equal(had24, gm.HadAch(24));
            gm.ReportAllProgress();
            Assert.True(gm.HadAch(23));
            Assert.Equal(had24, gm.HadAch(24));
            // The notice appears only if 23 was newly unlocked.
            Assert.Equal(had23 ? 0 : 1, overlay.transform.childCount); // the unlock notice
            gm.FinishMatch(4, 0, 0);
            gm.FinishMatch(4, 0, 0);
            gm.UnlockAchievementWithoutNoti(24);
            Assert.True(gm.HadAch(24));
            gm.FinishMatch(2, 0, 0);
        });
    }

    // Unlocks with a notice follow the grouped tables, quiet unlocks (the achievements list) ListRequire:
    // each id must be reachable and have one threshold in both.
    [Fact]
    public void Every_achievement_unlocks_at_the_same_threshold_both_ways()
    {
        // Each row pairs a group of ids with its thresholds. ListRequire is indexed by id minus
        // one, because ids start at 1.
        var pairs = new[]
        {
            (GameIds.Achievements.DocCoCauBai, GameIds.Achievements.DocCoCauBaiRequired),
            (GameIds.Achievements.DocCoCauThang, GameIds.Achievements.DocCoCauThangRequired),
            (GameIds.Achievements.SoVanThang, GameIds.Achievements.SoVanThangRequired),
            (GameIds.Achievements.ThanhChatHeo, GameIds.Achievements.ThanhChatHeoRequired),
        };
        foreach (var (ids, required) in pairs)
            for (int i = 0; i < ids.Length; i++)
                Assert.True(required[i] == GameIds.Achievements.ListRequire[ids[i] - 1], "id " + ids[i] + " at " + required[i]);
        var single = new[] { 14, 15, 16, 17, 18, 19, 20, 21, 22 };
        // After duplicates are dropped, the grouped and single ids must cover 1 to 33 with no
        // gaps.
        Assert.Equal(Enumerable.Range(1, 33), pairs.SelectMany(p => p.Item1).Concat(single).Distinct().OrderBy(i => i));
    }
}
