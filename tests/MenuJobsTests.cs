using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Config;
using TienLen;
using TienLen.NgonNgu;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestEnv;

// The menu jobs from the first run to achievements, each played through the menu scene with the example's commands.
public class MenuJobsTests
{
    sealed class PaidStore : IStoreAnswer
    {
        public PurchaseFailureReason? Purchase(Product product) { return null; }
    }

    static NgonNguFactory Lang => NgonNguFactory.Instance;

    // A notice line as the host prints it.
    static string Notice(string text) => "[notice] " + text.Replace("\n", " ");

    // Restarts the game on the same data folder.
    static List<string> Restart() => Capture(() => { Engine.Reset(); Host.Start(); });

    static string Money() => Host.Show("Canvas/Money");

    // M1: the language, name and avatar screens refuse what is missing; the gift's Ok credits 100 chips.
    [Fact]
    public void M1_first_run_refuses_a_blank_name_and_no_avatar_then_gives_the_gift()
    {
        TestEnv.Fresh();
        Host.Start();
        Assert.Contains("Canvas/PopupLanguage/ButtonNext [button]", Host.Show("Canvas/PopupLanguage"));
        var lines = Typed("tap Canvas/PopupLanguage/ButtonVietNam", "tap Canvas/PopupLanguage/ButtonNext", "tap Canvas/PopupName/ButtonNext");
        Assert.Contains(Notice(Lang.NameNotBlank), lines);
        lines = Typed("set Canvas/PopupName/InputName Tom", "tap Canvas/PopupName/ButtonNext", "tap Canvas/PopupAvatar/ButtonStart");
        Assert.Contains(Notice(Lang.PleaseSelectAvatar), lines);
        lines = Typed("tap Canvas/PopupAvatar/Content/AvatarElement(Clone)[5]", "tap Canvas/PopupAvatar/ButtonStart");
        Assert.Contains(Notice(Lang.Congratulation + " | " + Lang.FirstPlay + " 100 " + Lang.Currency + " | Ok"), lines);
        Assert.Equal("Canvas/Money \"0\"", Money());
        TestEnv.Type("tap CanvasNoti/BoardNoti(Clone)/ButtonOk");
        Assert.Equal("Canvas/Money \"100\"", Money());
        Assert.Equal(("vietnamese", "Tom", 5, 100L), (ZPlayerPrefs.GetString("language"), ZPlayerPrefs.GetString("playerName"),
            ZPlayerPrefs.GetInt("nameAvatar"), ZPlayerPrefs.GetLong("chipPlayer")));
        Assert.Equal(0, PlayerPrefs.GetInt("first_run", 1));
        Assert.Empty(Engine.Exceptions);
    }

    // M2: a returning player is welcomed back; with a newer version in the database and a game played, the update
    // prompt comes at each start until Cancel, whose answer is stored; Ok opens the store.
    [Fact]
    public void M2_returning_start_welcomes_back_and_offers_the_newer_version_until_cancelled()
    {
        string data = TestEnv.FirstRun("Tom");
        string dbFile = Path.Combine(data, "database.json");
        var db = JObject.Parse(File.ReadAllText(dbFile));
        db["versions"] = JObject.Parse("{\"android\":{\"version\":\"2.0\",\"features\":\"New tables\"}}");
        File.WriteAllText(dbFile, db.ToString());
        Engine.Run(() => GameManager.Instance.FinishMatch(3, 0, 0));
        foreach (var answer in new[] { "ButtonLater", "ButtonYes", "ButtonNo" })
        {
            var lines = Restart();
            Assert.Equal("Canvas/Lily/Chat/Text \"" + Lang.Chao + " Tom! " + Lang.WelcomeBack + "\"", Host.Show("Canvas/Lily/Chat/Text"));
            Assert.Contains(Notice(Lang.Notification + " | " + Lang.UpdateAvailable + "\nNew tables | " + Lang.Cancel + " | Ok | " + Lang.Later), lines);
            lines = Typed("tap CanvasNoti/BoardChoose3(Clone)/" + answer);
            Assert.Equal(answer == "ButtonYes", lines.Contains("[url] market://details?id=" + Application.identifier));
            Assert.Null(Host.FindPath("CanvasNoti/BoardChoose3(Clone)"));
        }
        Assert.Equal((1, GameManager.Instance.SoVanDaChoi + 30), (PlayerPrefs.GetInt("cancelUpdate"), PlayerPrefs.GetInt("soVanUpdate")));
        Assert.DoesNotContain(Restart(), l => l.Contains(Lang.UpdateAvailable));
        Assert.Empty(Engine.Exceptions);
    }

    // M3: without chips for the stake the notice leads to the top-up popup; with them, the chosen mode and stake load
    // the play scene.
    [Fact]
    public void M3_create_table_asks_for_chips_or_plays_the_chosen_mode_and_stake()
    {
        TestEnv.FirstRun();
        Engine.Run(() => ZPlayerPrefs.SetLong("chipPlayer", 0));
        var lines = Typed("tap Canvas/ButtonPlay", "tap Canvas/PopupTaoBan/ButtonPlay");
        Assert.Contains(Notice(Lang.Notification + " | " + Lang.DontEnoughChip + " | Ok"), lines);
        TestEnv.Type("tap CanvasNoti/BoardNoti(Clone)/ButtonOk");
        Assert.NotNull(Host.FindPath("Canvas/PopupThemXu/MainBody"));
        Engine.Run(() => ZPlayerPrefs.SetLong("chipPlayer", 100));
        TestEnv.Type("tap Canvas/PopupThemXu/ButtonClose", "tap Canvas/PopupTaoBan/ButtonClose", "tap Canvas/ButtonPlay",
            "set Canvas/PopupTaoBan/KieuChoi 1", "set Canvas/PopupTaoBan/SliderMucCuoc 2");
        long stake = LevelManager.GetMoneyBet(100L, KieuChoi.DemLa)[2];
        string popup = Host.Show("Canvas/PopupTaoBan");
        Assert.Contains("CapDo \"" + LevelManager.MoneyToLevelName(100) + "\"", popup);
        Assert.Contains("[dropdown 1: " + string.Join(" | ", Enumerable.Range(0, 3).Select(Lang.KieuChoiName)) + "]", popup);
        Assert.Contains("MucCuoc \"" + stake + "\"", popup);
        Assert.Contains("[slider 2 of 0..2]", popup);
        TestEnv.Type("tap Canvas/PopupTaoBan/ButtonPlay");
        Host.Wait(1);
        Assert.Equal("Play", SceneManager.GetActiveScene().name);
        Assert.Equal((1, stake), (ZPlayerPrefs.GetInt("kieuChoi"), ZPlayerPrefs.GetLong("moneyBet")));
        Assert.Contains(Lang.KieuChoiName(1), Host.Show("Canvas/TopRight"));
        Assert.Empty(Engine.Exceptions);
    }

    // M4: the make-money popup shows the balance, the dealer and video amounts, and the banner.
    [Fact]
    public void M4_make_money_popup_shows_balance_amounts_and_the_banner()
    {
        TestEnv.FirstRun();
        var lines = Typed("tap Canvas/ButtonMakeMoney");
        Assert.Contains("[ad] banner shown", lines);
        string popup = Host.Show("Canvas/PopupThemXu");
        Assert.Contains("Top/XuPlayer \"100\"", popup);
        Assert.Contains("ButtonDealer/Xu \"+15\"", popup);
        Assert.Contains("ButtonVideo/Xu \"+30\"", popup);
        Assert.Empty(Engine.Exceptions);
    }

    // M5: 52 swipes toward the seats the hand points at deal the deck; the pay is credited on the exit answer.
    [Fact]
    public void M5_dealer_game_pays_after_52_swipes()
    {
        TestEnv.FirstRun();
        var lines = Typed("tap Canvas/ButtonMakeMoney", "tap Canvas/PopupThemXu/MainBody/ButtonDealer");
        Assert.Contains(Notice(Lang.NoteDealer + " 15 " + Lang.Currency), lines);
        var toward = new[] { "-100 -100", "100 0", "0 100", "-100 0" };
        for (int i = 0; i < 52; i++) Host.Execute("swipe Canvas/PopupThemXu/ChiaBai/Table/BackMiddle " + toward[i % 4]);
        Assert.Equal("Canvas/PopupThemXu/ChiaBai/CardsLeft \"0\"", Host.Show("Canvas/PopupThemXu/ChiaBai/CardsLeft"));
        lines = Capture(() => Host.Wait(1.5f));
        Assert.Contains(Notice(Lang.Notification + " | " + Lang.WasRewarded + ": 15 " + Lang.Currency + "\n" + Lang.AgainQuestion + "? | " + Lang.NoAgain + " | " + Lang.Again), lines);
        TestEnv.Type("tap CanvasNoti/BoardChoose(Clone)/ButtonNo");
        Assert.Null(Host.FindPath("CanvasNoti/BoardChoose(Clone)"));
        Assert.Equal("Canvas/Money \"115\"", Money());
        Assert.Equal(115L, ZPlayerPrefs.GetLong("chipPlayer"));
        Assert.Empty(Engine.Exceptions);
    }

    // M6: a finished video pays 30 chips; a skipped or failed one shows its notice; with no ad at all, the loading
    // notice and then the connection notice.
    [Fact]
    public void M6_video_pays_when_finished_and_explains_otherwise()
    {
        string adResult = Engine.AdResult;
        try
        {
            TestEnv.FirstRun();
            var expected = new Dictionary<string, string[]>
            {
                ["finished"] = new[] { Notice(Lang.Notification + " | " + Lang.Watched + "\n" + Lang.WasRewarded + " 30 " + Lang.Currency + " | Ok") },
                ["skipped"] = new[] { Notice(Lang.Alert + " | " + Lang.VideoSkiped + " | Ok") },
                ["failed"] = new[] { Notice(Lang.Error + " | " + Lang.CantShowVideo + " | Ok") },
                ["none"] = new[] { Notice(Lang.Loading), Notice(Lang.Notification + " | " + Lang.MustHaveConnect + " | Ok") },
            };
            foreach (var pair in expected)
            {
                Engine.AdResult = pair.Key;   // the ads load at start under this result
                Restart();
                var lines = Typed("tap Canvas/ButtonMakeMoney", "tap Canvas/PopupThemXu/MainBody/ButtonVideo");
                var notices = lines.Where(l => l.StartsWith("[notice]")).ToList();
                Assert.Equal(pair.Value.Length, notices.Count);
                Assert.Equal(pair.Value, notices);
                Assert.Equal(130L, ZPlayerPrefs.GetLong("chipPlayer"));
            }
            Assert.Equal("Canvas/Money \"130\"", Money());
        }
        finally { Engine.AdResult = adResult; }
        Assert.Empty(Engine.Exceptions);
    }

    // M7: the prices are listed; the unpaid store refuses with its reason; a paying store credits the chips and the
    // banner no longer shows.
    [Fact]
    public void M7_purchase_is_refused_by_the_unpaid_store_and_credited_when_paid()
    {
        var store = UnityPurchasing.Store;
        try
        {
            TestEnv.FirstRun();
            TestEnv.Type("tap Canvas/ButtonMakeMoney", "tap Canvas/PopupThemXu/MainBody/ButtonPurchase");
            string prices = Host.Show("Canvas/PopupThemXu/NapCardBody");
            Assert.Contains("Card10k/Price \"+15.000 " + Lang.Currency + "\"", prices);
            Assert.Contains("Card10k/Gia \"" + Lang.Price1 + " " + Lang.CurrencyReal + "\"", prices);
            Assert.Contains("Card500k/Gia \"" + Lang.Price6 + " " + Lang.CurrencyReal + "\"", prices);
            Assert.Contains("Card500k/Bonus \"" + Lang.BonusRemoveAds + "\"", prices);
            var lines = Typed("tap Canvas/PopupThemXu/NapCardBody/Card10k");
            Assert.Contains(Notice(Lang.Failed + " | " + Lang.PurchasingUnavailable + " | Ok"), lines);
            Assert.Equal(100L, ZPlayerPrefs.GetLong("chipPlayer"));
            UnityPurchasing.Store = new PaidStore();
            lines = Typed("tap CanvasNoti/BoardNoti(Clone)/ButtonOk", "tap Canvas/PopupThemXu/NapCardBody/Card10k");
            Assert.Contains(lines, l => l.StartsWith(Notice(Lang.Complete + " | " + Lang.WasRewarded + " 15")));
            Assert.Equal((15100L, 15000L), (ZPlayerPrefs.GetLong("chipPlayer"), ZPlayerPrefs.GetLong("soTienNapCard")));
            lines = Typed("tap CanvasNoti/BoardNoti(Clone)/ButtonOk", "tap Canvas/PopupThemXu/ButtonClose", "tap Canvas/ButtonMakeMoney");
            Assert.DoesNotContain("[ad] banner shown", lines);
        }
        finally { UnityPurchasing.Store = store; }
        Assert.Empty(Engine.Exceptions);
    }

    // M8: the boards fill from the database: the top list from rank 1, my-rank list around my rank with my row tinted,
    // and the range label.
    [Fact]
    public void M8_leaderboard_lists_the_top_and_my_rank_with_my_row_highlighted()
    {
        string data = TestEnv.FirstRun("Tom");
        string dbFile = Path.Combine(data, "database.json");
        var db = JObject.Parse(File.ReadAllText(dbFile));
        string me = ((JProperty)db["users"].First).Name;
        for (int rank = 1; rank <= 12; rank++)   // keys sort before "rank", as device ids do
            db["leaders"][rank == 7 ? me : "a" + rank.ToString("00")] = JObject.FromObject(new
                { name = rank == 7 ? "Tom" : "P" + rank, avatar = rank, status = "", chip = 170 - rank * 10, rank });
        File.WriteAllText(dbFile, db.ToString());
        TestEnv.Type("tap Canvas/ButtonLeaderboard");
        Host.Wait(3);
        string top = Host.Show("Canvas/Leaderboard/Panel/ListTopRank/Content");
        Assert.Contains("Rank1/MyRank \"1\"", top);
        Assert.Contains("Rank1/TextTen \"P1 - ", top);
        Assert.Contains("Rank1/TextXu \"160\"", top);
        Assert.Equal("Canvas/Leaderboard/Panel/MyRankRange \"(1-100)\"", Host.Show("Canvas/Leaderboard/Panel/MyRankRange"));
        TestEnv.Type("tap Canvas/Leaderboard/Panel/TabMyRank");
        Host.Wait(3);
        var mine = Host.Show("Canvas/Leaderboard/Panel/ListMyRank/Content").Split('\n').ToList();
        string row = mine.Single(l => l.EndsWith(" tint")).Replace(" tint", "");
        Assert.Contains(row + "/MyRank \"7\"", mine);
        Assert.Contains(mine, l => l.StartsWith(row + "/TextTen \"Tom - "));
        Assert.Contains(mine, l => l.EndsWith("/MyRank \"3\""));
        float scroll = Host.FindPath("Canvas/Leaderboard/Panel/ListMyRank").GetComponent<ScrollRect>().verticalNormalizedPosition;
        Assert.Equal(1 - 4 / 9f, scroll, 3);   // my row is the fifth of ten (ranks 3-12)
        Assert.Empty(Engine.Exceptions);
    }

    // M8: past rank 100 my window's first query (at rank 100) may return that rank's player, who is left out of the window.
    [Fact]
    public void M8_my_rank_board_past_100_leaves_out_the_player_ranked_just_before_it()
    {
        string data = TestEnv.FirstRun("Tom");
        string dbFile = Path.Combine(data, "database.json");
        var db = JObject.Parse(File.ReadAllText(dbFile));
        string me = ((JProperty)db["users"].First).Name;
        for (int rank = 100; rank <= 105; rank++)   // "tuan" sorts after "rank", so StartAt(100, "rank") returns him
            db["leaders"][rank == 103 ? me : rank == 100 ? "tuan" : "a" + rank] = JObject.FromObject(new
                { name = "P" + rank, avatar = 1, status = "", chip = 2000 - rank * 10, rank });
        File.WriteAllText(dbFile, db.ToString());
        var lines = Typed("tap Canvas/ButtonLeaderboard", "tap Canvas/Leaderboard/Panel/TabMyRank", "wait 3");
        Assert.DoesNotContain(lines, l => l.StartsWith("[task] faulted"));
        Assert.Equal("Canvas/Leaderboard/Panel/MyRankRange \"(101-200)\"", Host.Show("Canvas/Leaderboard/Panel/MyRankRange"));
        Assert.DoesNotContain("\"P100 - ", Host.Show("Canvas/Leaderboard/Panel/ListMyRank/Content"));
    }

    // M9: 33 rows with progress; one newly met is unlocked without a notice and listed with the finished rows first.
    [Fact]
    public void M9_achievements_list_all_rows_with_the_finished_first()
    {
        TestEnv.FirstRun();
        Engine.Run(() => { for (int i = 0; i < 3; i++) GameManager.Instance.FinishMatch(1, 0, 0); });
        var lines = Typed("tap Canvas/ButtonAchievement");
        Assert.DoesNotContain(lines, l => l.StartsWith("[notice]"));
        var rows = Enumerable.Range(0, 33).Select(i => Host.Show("Canvas/PopupAchievement/Scroll/Content/AchievementElement(Clone)[" + i + "]")).ToList();
        Assert.Null(Host.FindPath("Canvas/PopupAchievement/Scroll/Content/AchievementElement(Clone)[33]"));
        var finished = rows.Select(r => r.Contains("/Finished")).ToList();
        Assert.Equal(finished.OrderByDescending(f => f), finished);
        var streak3 = rows.Single(r => r.Contains("/Title \"" + Lang.Achievement(1) + "\""));
        Assert.Contains("/Progress \"3/3\"", streak3);
        Assert.Contains("/Finished", streak3);
        Assert.True(GameManager.Instance.HadAch(1));
        Assert.Empty(Engine.Exceptions);
    }
}
