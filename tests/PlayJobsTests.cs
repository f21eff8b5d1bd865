using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using TienLen;
using TienLen.NgonNgu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestEnv;

// The play scene's jobs, each tried as a new player would: first run, create a table, play it
// through the example's commands, then check what the table shows, the notices and what is stored.
public class PlayJobsTests : IDisposable
{
    readonly List<string> printed = new List<string>();

    public PlayJobsTests() { Engine.Printed += printed.Add; }

    public void Dispose() { Engine.Printed -= printed.Add; }

    // A fresh player through the first run (chips stored as the game does) and the create-table popup to a dealt table.
    static string Table(int seed, int mode = 0, long chips = 100, params string[] popup)
    {
        string data = TestEnv.FirstRun("Tester", seed);
        if (chips != 100) Store("chipPlayer", chips);
        Type(new[] { "tap Canvas/ButtonPlay", "set Canvas/PopupTaoBan/KieuChoi " + mode }.Concat(popup).Append("tap Canvas/PopupTaoBan/ButtonPlay").ToArray());
        Host.Wait(4.5f);
        return data;
    }

    static bool Shown(string path) => Host.FindPath(path) != null;

    static bool Until(Func<bool> done, float seconds = 200)
    {
        for (float t = 0; t < seconds && !done(); t += 0.25f) Host.Wait(0.25f);
        return done();
    }

    static long Chips()
    {
        long chips = 0;
        Engine.Run(() => chips = ZPlayerPrefs.GetLong("chipPlayer"));
        return chips;
    }

    static void Store(string key, long value) => Engine.Run(() => { ZPlayerPrefs.SetLong(key, value); ZPlayerPrefs.Save(); });

    bool Noticed(string text) => printed.Any(l => l.StartsWith("[notice]") && l.Contains(text.Replace("\n", " ")));

    // The cards a seat holds, by sprite name, in table order.
    static List<string> Hand(int seat) => Host.FindPath("Canvas/Player" + seat).transform.Cast<Transform>()
        .Where(t => t.gameObject.activeSelf && t.name == "LaBai(Clone)").Select(t => t.GetComponent<Image>().sprite.name).ToList();

    static int Raised() => Host.Show("Canvas/Player0").Split('\n').Count(l => l.Contains("LaBai") && l.Contains(" tint"));

    // The rank word and the chips change shown on a seat's avatar at the end ("+39x2" is a doubled 39).
    static (string rank, long change) Result(int seat)
    {
        var texts = Host.FindPath("Canvas/Player" + seat + "/Avatar").GetComponentsInChildren<Text>().Where(t => t.gameObject.activeSelf).Select(t => t.text).ToList();
        string money = texts.LastOrDefault(t => t.StartsWith("+") || t.StartsWith("-")) ?? "0";
        long change = long.Parse(money.Split('x')[0].Replace(",", ""));
        return (texts.First(t => t != money), money.EndsWith("x2") ? change * 2 : change);
    }

    static JObject Database(string data) => JObject.Parse(File.ReadAllText(Path.Combine(data, "database.json")));

    // P1: deal, the holder of 3♠ leads, the player passes when allowed and leads its lowest card otherwise, to the end:
    // ranks and chips on every seat, remaining hands face up, seat 0's change in the stored balance.
    [Fact]
    public void P1_a_whole_match_deals_plays_ranks_and_settles()
    {
        Table(7);
        Assert.Equal(("Tester", "100", "Avatar03"), (Text("Canvas/Player0/Name"), Text("Canvas/Player0/Xu"),
            Host.FindPath("Canvas/Player0/Avatar").GetComponent<Image>().sprite.name));
        for (int seat = 1; seat < 4; seat++)
        {
            Assert.NotEmpty(Text("Canvas/Player" + seat + "/Name"));
            Assert.True(long.Parse(Text("Canvas/Player" + seat + "/Xu")) > 0);
            Assert.Contains("/Avatar <Avatar", Host.Show("Canvas/Player" + seat + "/Avatar"));
            Assert.Equal(13, Hand(seat).Count);
            Assert.Contains("/BackCard <MatSau>", Host.Show("Canvas/Player" + seat));   // opponents' hands face down
        }
        Assert.Equal("030_3_bich", Hand(0)[0]);
        Assert.Equal(13, Hand(0).Count);
        Assert.True(Shown("Canvas/ButtonDanh") && !Shown("Canvas/ButtonBoLuot"));   // the holder of 3♠ must lead

        int hits = 0, passes = 0;
        while (Until(() => Shown("Canvas/ButtonDanh") || Shown("Canvas/ButtonChoiLai")) && !Shown("Canvas/ButtonChoiLai"))
        {
            if (Shown("Canvas/ButtonBoLuot")) { Type("tap Canvas/ButtonBoLuot"); passes++; }
            else { Type("tap Canvas/Player0/LaBai(Clone)[0]", "tap Canvas/ButtonDanh"); hits++; }
            Host.Wait(0.1f);
        }
        Assert.True(hits > 1 && passes > 1);   // several rounds, led by the player more than once

        var results = Enumerable.Range(0, 4).Select(Result).ToList();
        Assert.Single(results, r => r.rank == "NHẤT");
        Assert.All(results, r => Assert.Contains(r.rank, new[] { "NHẤT", "NHÌ", "BA", "BÉT", "CÓNG" }));
        Assert.Equal(0, results.Sum(r => r.change));
        int last = results.FindIndex(r => r.rank == "BÉT" || r.rank == "CÓNG");
        Assert.NotEmpty(Hand(last));                                    // the last one's cards, face up
        Assert.DoesNotContain("MatSau", string.Join(" ", Hand(last)));
        Assert.DoesNotContain("/BackCard", Host.Show("Canvas"));        // every hand left is shown
        Assert.Equal(100 + results[0].change, Chips());
        Assert.Equal(Chips().ToString(), Text("Canvas/Player0/Xu"));
    }

    // P2: hitting: nothing raised, a second tap raising the rest of the best group, not the lowest card on the first lead,
    // an invalid set, a hit that goes to the table, and a card not bigger than the table's.
    [Fact]
    public void P2_hit_selects_groups_and_refuses_with_notices()
    {
        Table(7);
        var lang = NgonNguFactory.Instance;
        Type("tap Canvas/ButtonDanh");
        Assert.True(Noticed(lang.FadeText_ChonQuanBai));
        Type("tap Canvas/Player0/LaBai(Clone)[2]");                    // 6♠ alone while leading
        Assert.Equal(1, Raised());
        Type("tap Canvas/Player0/LaBai(Clone)[4]");                    // 7♣: the best group with both, 5♦ 6♠ 7♣, rises
        Assert.Equal(3, Raised());
        Type("tap Canvas/ButtonDanh");
        Assert.True(Noticed(lang.SmallestCard));
        Type("tap Canvas/Player0/LaBai(Clone)[1]", "tap Canvas/Player0/LaBai(Clone)[2]", "tap Canvas/Player0/LaBai(Clone)[4]");
        Assert.Equal(0, Raised());
        Type("tap Canvas/Player0/LaBai(Clone)[0]", "tap Canvas/Player0/LaBai(Clone)[1]", "tap Canvas/ButtonDanh");   // 3♠ 5♦
        Assert.True(Noticed(lang.InvalidCard));
        Type("tap Canvas/Player0/LaBai(Clone)[1]", "tap Canvas/ButtonDanh");
        Assert.Equal(12, Hand(0).Count);
        Assert.Contains("Canvas/Table/LaBai(Clone) <030_3_bich>", Host.Show("Canvas/Table"));
        Assert.True(Until(() => Shown("Canvas/ButtonBoLuot")));   // 5♣ on the table, 5♦ 6♠ 6♣ ... in hand
        Type("tap Canvas/Player0/LaBai(Clone)[1]", "tap Canvas/Player0/LaBai(Clone)[2]", "tap Canvas/ButtonDanh");
        Assert.True(Noticed(lang.BiggerCard));                      // a pair does not beat a single
        Assert.Equal(12, Hand(0).Count);
    }

    // P3: when the player must lead there is no pass button; later passing shows on the seat and hands the turn on.
    [Fact]
    public void P3_pass_is_not_offered_when_leading_and_hands_the_turn_on()
    {
        Table(7);
        Type("tap Canvas/ButtonBoLuot");
        Assert.Contains("[host] no active object at Canvas/ButtonBoLuot", printed);
        Assert.True(Shown("Canvas/ButtonDanh"));
        Type("tap Canvas/Player0/LaBai(Clone)[0]", "tap Canvas/ButtonDanh");
        Assert.True(Until(() => Shown("Canvas/ButtonBoLuot")));
        Type("tap Canvas/ButtonBoLuot");
        Assert.Equal(NgonNguFactory.Instance.BoLuot, Text("Canvas/Player0/Chat/Text"));
        Assert.False(Shown("Canvas/ButtonDanh"));
        Assert.Equal(12, Hand(0).Count);
    }

    // P4: sorting toggles the hand between groups and ascending order.
    [Fact]
    public void P4_sort_toggles_groups_and_ascending()
    {
        Table(7);
        var ascending = Hand(0);
        Type("tap Canvas/ButtonXepBai");
        var grouped = Hand(0);
        Assert.NotEqual(ascending, grouped);
        Assert.Equal(ascending.OrderBy(c => c), grouped.OrderBy(c => c));
        Type("tap Canvas/ButtonXepBai");
        Assert.Equal(ascending, Hand(0));
    }

    // P5: auto-play plays the player's turn (here its 3♠ lead) with a notice; turned off, the table waits for the player.
    [Fact]
    public void P5_auto_play_takes_the_players_turns_until_turned_off()
    {
        Table(7);
        Type("tap Canvas/ButtonAuto");
        Assert.True(Noticed(NgonNguFactory.Instance.FadeText_BatTuDong));
        Assert.True(Until(() => Hand(0).Count < 13, 5));
        Assert.Contains("<030_3_bich>", Host.Show("Canvas/Table"));
        Type("tap Canvas/ButtonAuto/Checkmark");
        Assert.True(Noticed(NgonNguFactory.Instance.FadeText_TatTuDong));
        Assert.False(Shown("Canvas/ButtonAuto/Checkmark"));
        Assert.True(Until(() => Shown("Canvas/ButtonDanh")));
        int held = Hand(0).Count;
        Host.Wait(10);
        Assert.Equal(held, Hand(0).Count);
        Assert.True(Shown("Canvas/ButtonDanh"));
    }

    // P6: while paused nothing is played; resumed, play goes on.
    [Fact]
    public void P6_pause_stops_the_table_and_resume_goes_on()
    {
        Table(5);
        Type("tap Canvas/ButtonAuto", "wait 2", "tap Canvas/ButtonPause", "wait 3");
        string table = Host.Show("Canvas/Table");
        Host.Wait(20);
        Assert.Equal(table, Host.Show("Canvas/Table"));
        Type("tap Canvas/ButtonPause", "wait 5");
        Assert.NotEqual(table, Host.Show("Canvas/Table"));
    }

    // P7: after going out first in the traditional mode, fast-forward is offered, then finishing the rest at once.
    [Fact]
    public void P7_after_going_out_fast_forward_then_finish_at_once()
    {
        Table(3);
        Type("tap Canvas/ButtonAuto");
        Assert.True(Until(() => Shown("Canvas/ButtonTua")));
        Assert.Equal("NHẤT", Result(0).rank);
        Assert.False(Shown("Canvas/ButtonChoiLai"));
        Type("tap Canvas/ButtonTua");
        Assert.True(Shown("Canvas/ButtonKetThuc") && !Shown("Canvas/ButtonTua"));
        Assert.True(Enumerable.Range(1, 3).Sum(s => Hand(s).Count) > 15);
        Type("tap Canvas/ButtonKetThuc");
        Assert.True(Until(() => !Shown("Canvas/ButtonXepBai"), 4));   // the rest played out at once: the match is over
        Assert.False(Shown("Canvas/ButtonKetThuc"));
        Assert.DoesNotContain("/BackCard", Host.Show("Canvas"));
    }

    // P8: the settlements per mode: ăn trắng and cóng (traditional), cards left with the penalty for 2s (Đếm lá), the
    // winner taking all with a penalty (Nhất ăn tất); chips only move between seats and seat 0's reach the stored balance.
    [Fact]
    public void P8_each_mode_settles_its_way()
    {
        foreach (var (seed, mode, check) in new (int, int, Action<List<(string rank, long change)>>)[] {
            (57, 0, r => Assert.Equal(("ĂN TRẮNG", 156L), r[2])),
            (27, 0, r => Assert.Equal(("CÓNG", -65L), r[1])),
            (1, 1, r => Assert.All(new[] { 0, 1, 3 }, s => Assert.Equal(-Stake() * Hand(s).Count - TwosPenalty(s), r[s].change))),
            (17, 2, r => Assert.Equal(new[] { -13L, -13L, -65L }, new[] { r[1].change, r[2].change, r[3].change })) })
        {
            Table(seed, mode);
            Type("tap Canvas/ButtonAuto");
            Assert.True(Until(() => Shown("Canvas/ButtonChoiLai")));
            var results = Enumerable.Range(0, 4).Select(Result).ToList();
                check(results);
            Assert.Equal(0, results.Sum(r => r.change));
            Assert.Equal(100 + results[0].change, Chips());
        }
    }

    static long Stake() => long.Parse(Text("Canvas/TopRight/Bet").Split(' ').Last());

    // Đếm lá: each 2 left costs (card - 47) × 2 stakes; the card id is rank order × 4 + suit, 2s are 48 to 51.
    static long TwosPenalty(int seat) => Hand(seat).Where(c => c.StartsWith("02")).Sum(c => ("bich chuong ro co".Split(' ').ToList()
        .IndexOf(c.Split('_')[2]) + 1) * 2 * Stake());

    // P9: opponents react with emotion images and voice clips during a match.
    [Fact]
    public void P9_opponents_show_emotions_and_speak()
    {
        Table(9);
        Type("tap Canvas/ButtonAuto");
        var emotions = new HashSet<string>();
        Until(() =>
        {
            for (int seat = 1; seat < 4; seat++)
                if (Shown("Canvas/Player" + seat + "/Emotion")) emotions.Add(Host.FindPath("Canvas/Player" + seat + "/Emotion").GetComponent<Image>().sprite.name);
            return Shown("Canvas/ButtonChoiLai");
        });
        string voice = Path.Combine(Engine.ResourcesFolder, "Voice");
        var clips = Directory.GetFiles(voice, "*.wav", SearchOption.AllDirectories).Select(Path.GetFileNameWithoutExtension).ToHashSet();
        var emotionSprites = Directory.GetFiles(Path.Combine(Engine.ResourcesFolder, "Emotion"), "*.png", SearchOption.AllDirectories)
            .Select(Path.GetFileNameWithoutExtension);
        Assert.NotEmpty(emotions);
        Assert.Subset(emotionSprites.ToHashSet(), emotions);
        Assert.True(printed.Count(l => l.StartsWith("[sound] ") && clips.Contains(l.Substring(8))) > 3);
    }

    // P10: not enough chips for the stake: a notice, then the top-up popup; enough: the table reloads with the same
    // opponents but a broke one replaced (notice), and the last winner leads.
    [Fact]
    public void P10_play_again_replaces_broke_opponents_or_asks_for_chips()
    {
        Table(5);
        Type("tap Canvas/ButtonAuto");
        Assert.True(Until(() => Shown("Canvas/ButtonChoiLai")));
        Assert.Equal("NHẤT", Result(0).rank);
        var names = Enumerable.Range(1, 3).Select(s => Text("Canvas/Player" + s + "/Name")).ToList();
        var chips = Enumerable.Range(1, 3).Select(s => long.Parse(Text("Canvas/Player" + s + "/Xu"))).ToList();
        int poorest = chips.IndexOf(chips.Min());

        Store("chipPlayer", 5);
        Type("tap Canvas/ButtonChoiLai");
        Assert.True(Noticed(NgonNguFactory.Instance.DontEnoughChip));
        Type("tap CanvasNoti/BoardNoti(Clone)/ButtonOk");
        Assert.True(Shown("Canvas/PopupThemXu"));
        Type("tap Canvas/PopupThemXu/ButtonClose");

        Store("chipPlayer", 300);
        Store("moneyBet", chips.Min() + 1);   // the poorest opponent can no longer cover the stake
        Type("tap Canvas/ButtonChoiLai", "wait 1");
        Assert.True(Noticed(names[poorest] + " " + NgonNguFactory.Instance.Lose));
        var again = Enumerable.Range(1, 3).Select(s => Text("Canvas/Player" + s + "/Name")).ToList();
        Assert.NotEqual(names[poorest], again[poorest]);
        Assert.Equal(names.Where((n, i) => i != poorest), again.Where((n, i) => i != poorest));
        Assert.Equal("300", Text("Canvas/Player0/Xu"));
        Host.Wait(4.5f);
        Assert.True(Shown("Canvas/ButtonDanh") && !Shown("Canvas/ButtonBoLuot"));   // the winner leads
        Assert.Equal(13, Hand(0).Count);
    }

    // P11: Escape asks, No stays; Back asks, Yes returns to the menu.
    [Fact]
    public void P11_back_to_the_menu_after_confirming()
    {
        Table(5);
        Type("key Escape");
        Assert.True(Noticed(NgonNguFactory.Instance.BackToMenu));
        Type("tap CanvasNoti/BoardChoose(Clone)/ButtonNo", "wait 1");
        Assert.Equal("Play", SceneManager.GetActiveScene().name);
        Type("tap Canvas/ButtonBack", "tap CanvasNoti/BoardChoose(Clone)/ButtonYes", "wait 2");
        Assert.Equal("MenuStart", SceneManager.GetActiveScene().name);
        Assert.True(Shown("Canvas/ButtonPlay"));
    }

    // P12: after a match: the double-win offer taken (paid by the ad, level-up notice), the waive-loss offer left to
    // expire (the loss stands), otherwise an interstitial; progress and the match record reach the database.
    [Fact]
    public void P12_end_of_match_offers_level_notice_progress_and_record()
    {
        string data = Table(25, 1, 380);
        Type("tap Canvas/ButtonAuto");
        Assert.True(Until(() => Shown("Canvas/VideoPromote(Clone)")));
        Assert.True(Noticed(NgonNguFactory.Instance.DoubleReward));
        Type("tap Canvas/VideoPromote(Clone)");
        Assert.True(Until(() => Shown("Canvas/ButtonChoiLai")));
        var (rank, change) = Result(0);
        Assert.Equal(("NHẤT", 78L), (rank, change));
        Assert.Equal(380 + 78, Chips());
        Assert.True(Noticed(NgonNguFactory.Instance.LevelUp));
        Assert.DoesNotContain(printed, l => l.StartsWith("[ad] interstitial"));
        Host.Wait(3);   // the progress is saved a little after the last change
        var db = Database(data);
        var user = (JObject)((JProperty)db["users"].First).Value;
        Assert.Equal(("GPv3", "458"), (((string)user["saveGame"]).Split(':')[0], ((string)user["saveGame"]).Split(':')[1]));
        var record = JObject.Parse(GZipCompress.Unzip(Convert.FromBase64String((string)((JProperty)db["matchsSaved"].Single()).Value)));
        Assert.Equal(("DemLa", 1), ((string)record["type"], (int)record["bxh"][0]));
        Store("chipPlayer", 0);   // then a make-money video from the top-up popup pays its 30 chips, not the double again
        const string ok = "tap CanvasNoti/BoardNoti(Clone)/ButtonOk";   // the level-up notice, then the short-of-chips one
        Type(ok, "tap Canvas/ButtonChoiLai", ok, "tap Canvas/PopupThemXu/MainBody/ButtonVideo", "wait 1");
        Assert.Equal(30, Chips());

        printed.Clear();
        Table(1, 1, 392);   // a loss takes the balance below level 1's 390
        Type("tap Canvas/ButtonAuto");
        Assert.True(Until(() => Shown("Canvas/VideoPromote(Clone)")));
        Assert.True(Noticed(NgonNguFactory.Instance.Exempt));
        Assert.True(Until(() => Shown("Canvas/ButtonChoiLai")));
        Assert.Equal(392 + Result(0).change, Chips());
        Assert.True(Result(0).change < 0);
        Assert.True(Noticed(NgonNguFactory.Instance.LevelDown));
        Assert.False(Shown("Canvas/VideoPromote(Clone)"));
        int earlier = 0, latest = 0;   // Lily shown again with another callback: a tap runs only that one
        Engine.Run(() => { GuidePlay.Instance.ShowGuide("", () => earlier++); GuidePlay.Instance.ShowGuide("", () => latest++); });
        Type("tap Canvas/Lily/Guide");
        Assert.Equal((0, 1), (earlier, latest));

        printed.Clear();
        Table(3, 0, 99_800_000_000);   // a win takes the balance past 100 billion: an achievement
        Type("tap Canvas/ButtonAuto");
        Assert.True(Until(() => Shown("Canvas/ButtonChoiLai")));
        Assert.Contains(printed, l => l.StartsWith("[ad] interstitial"));
        Assert.True(Noticed(NgonNguFactory.Instance.Achievement(GameIds.Achievements.LamGiauKhongKho)));
    }

    // P13: the top-right labels show the stake, level and mode chosen.
    [Fact]
    public void P13_top_right_shows_stake_level_and_mode()
    {
        Table(5, 2, 100, "set Canvas/PopupTaoBan/SliderMucCuoc 1");
        Assert.Equal(("Mức cược: 20", "Cấp độ: Tập Chơi", "Kiểu chơi: Nhất ăn tất"),
            (Text("Canvas/TopRight/Bet"), Text("Canvas/TopRight/Level"), Text("Canvas/TopRight/Type")));
    }
}
