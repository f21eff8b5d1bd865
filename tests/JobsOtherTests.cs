/*
 * Exercises the game's other jobs end to end. Each test resets the stored data with TestEnv.Fresh,
 * drives scenes through Host commands, runs game code inside Engine.Run, and then checks the
 * prefs, the JSON files in the returned data folder, or the captured log lines. Two tests hook
 * SceneManager.sceneLoaded, one to configure each loaded Test scene and one to count loads, and
 * unhook in finally so a failed assertion cannot leave the handler firing in later tests. Several
 * tests end with Engine.Exceptions empty, so an error raised inside a game frame still fails the
 * test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TienLen;
using TienLen.NgonNgu;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

// The other jobs: the AI tournament, cloud sync, progress merge and the helper calls.
public class JobsOtherTests
{
    /// <summary>
    /// An empty component that gives plain coroutines, here the connection check and the location
    /// request, an object to run on.
    /// </summary>
    sealed class Runner : MonoBehaviour { }

    // T1: each lineup plays its matches and logs, per match, the games, chips and first places of dollar, dong, franc.
    [Fact]
    public void Tournament_logs_each_match_in_both_lineups()
    {
        TestEnv.Fresh(3);
        var lineup = Test.KieuThiDau.XacDinh;
        // Runs on every scene load while attached. It reads the captured lineup at that moment, so
        // each load can get different seats from the same handler.
        UnityAction<Scene, LoadSceneMode> setUp = (s, m) =>
        {
            var test = UnityEngine.Object.FindObjectOfType<Test>();
            test.kieuThiDau = lineup;
            // Two matches for each kind of lineup keeps the expected totals small: with 2 games
            // and 4 seats, a lineup plays 8 seat-games.
            test.SoVan_DinhDanh = test.SoVan_AllRandom = 2;
        };
        SceneManager.sceneLoaded += setUp;
        List<string> lines;
        try
        {
            lines = TestEnv.Capture(() =>
            {
                Host.Start("Test");
                Host.Wait(30);
                // Switching the captured value between the two loads makes the reloaded Test scene
                // play with random seats, so one run covers both lineups.
                lineup = Test.KieuThiDau.Random;
                Host.Execute("scene Test");
                Host.Wait(30);
            });
        }
        finally
        {
            SceneManager.sceneLoaded -= setUp;
        }
        // Keeps the result lines, drops their six-character prefix and splits them on " / ". Each
        // part is a label word followed by numbers, so results[i][0] holds games, [1] chips and
        // [2] first places for dollar, dong and franc, in the order the test comment gives.
        var results = lines.Where(l => l.Contains(" / ")).Select(l => l.Substring(6).Split(" / ")
            .Select(part => part.Split(' ').Skip(1).Select(long.Parse).ToArray()).ToArray()).ToList();
        // Each of the two loads must log "Done. 0" and then "Done. 1", in that order.
        Assert.Equal(new[] { "Done. 0", "Done. 1", "Done. 0", "Done. 1" }, lines.Where(l => l.Contains("Done.")).Select(l => l.Substring(6)));
        Assert.Equal(4, results.Count);
        // Seats dollar, dong, franc, dollar over 2 games give dollar 2 × 2 = 4 seat-games and dong
        // and franc 2 each.
        Assert.Equal(new long[] { 4, 2, 2 }, results[1][0]);   // fixed seats: dollar, dong, franc, dollar
        Assert.Equal(8, results[3][0].Sum());                 // random seats: four a match
        // Only the odd entries, the second result line of each load, are checked for these totals.
        foreach (var r in results.Where((r, i) => i % 2 == 1))
        {
            Assert.Equal(0, r[1].Sum());                      // chips only move between the seats
            // Two games allow at most 2 first places, and at least 1 is required.
            Assert.InRange(r[2].Sum(), 1, 2);                 // a first place a match (none on ăn trắng)
        }
        Assert.Empty(Engine.Exceptions);
    }

    // C1: the first run's name, avatar and chips, the progress string and a match record reach the database;
    // the version info seeded there is read into the prefs.
    [Fact]
    public void Cloud_sync_writes_the_player_and_reads_the_version()
    {
        string data = TestEnv.Fresh();
        string dbFile = Path.Combine(data, "database.json");
        // The version record is seeded before Host.Start, so it is already in the database when
        // the game starts.
        File.WriteAllText(dbFile, "{\"versions\":{\"android\":{\"version\":\"9.9\",\"features\":\"news\"}}}");
        Host.Start();
        // Walks the first-run popups: Vietnamese, the name "An", the fourth avatar (index 3, which
        // the asserts expect as avatar 3), start, then closes the notice that follows.
        foreach (var line in new[] { "tap Canvas/PopupLanguage/ButtonVietNam", "tap Canvas/PopupLanguage/ButtonNext",
            "set Canvas/PopupName/InputName An", "tap Canvas/PopupName/ButtonNext",
            "tap Canvas/PopupAvatar/Content/AvatarElement(Clone)[3]", "tap Canvas/PopupAvatar/ButtonStart",
            "tap CanvasNoti/BoardNoti(Clone)/ButtonOk" })
            Host.Execute(line);
        Engine.Run(() =>
        {
            GameManager.Instance.FinishMatch(1, 0, 0);
            GameManager.Instance.AutoSave();   // as AchievementNoti does after a prefs change
            var match = new MatchSaver();
            match.SetType(KieuChoi.TruyenThong.ToString());
            match.SetBxh(new[] { 1, 2, 3, 4 });
            match.Save();
            Assert.Equal("9.9", ZPlayerPrefs.GetString("nowVersion"));
            Assert.Equal("news", ZPlayerPrefs.GetString("newFeatures"));
        });
        Engine.Frame();
        var db = JObject.Parse(File.ReadAllText(dbFile));
        // Users are keyed by an id. The same key is used to find this player's entry under
        // leaders.
        var user = (JObject)((JProperty)db["users"].First).Value;
        var leader = db["leaders"][((JProperty)db["users"].First).Name];
        Assert.Equal(("An", 3L, 100L), ((string)user["name"], (long)user["avatar"], (long)user["chip"]));
        Assert.Equal(("An", 3L, 100L), ((string)leader["name"], (long)leader["avatar"], (long)leader["chip"]));
        // The progress string begins with a format tag and then the chip count, 100 for a fresh
        // player.
        Assert.StartsWith("GPv3:100:", (string)user["saveGame"]);
        Assert.Contains(":An:", (string)user["saveGame"]);
        Assert.InRange(double.Parse(((string)user["saveGame"]).Split(':')[17]), 0, 60000);   // ms played since the start
        // A saved match is JSON, gzipped and then base64-encoded. Reversing both steps gives the
        // record back.
        var record = JObject.Parse(GZipCompress.Unzip(Convert.FromBase64String((string)((JProperty)db["matchsSaved"].Single()).Value)));
        Assert.Equal("TruyenThong", (string)record["type"]);
        Assert.Empty(Engine.Exceptions);
    }

    // C2: the string round-trips; a cloud record with more chips is taken and its reload offer reloads the scene.
    [Fact]
    public void Progress_round_trips_and_a_richer_cloud_record_reloads_the_scene()
    {
        TestEnv.Fresh();
        int loads = 0;
        UnityAction<Scene, LoadSceneMode> count = (s, m) => loads++;
        SceneManager.sceneLoaded += count;
        List<string> lines;
        try
        {
            lines = TestEnv.Capture(() =>
            {
                Host.Start();
                Engine.Run(() =>
                {
                    ZPlayerPrefs.SetLong("chipPlayer", 500);
                    ZPlayerPrefs.SetString("playerName", "Local");
                    var local = new GameProgress();
                    local.SetGameProgress(1, 2, 1);
                    local.Achievement(3);
                    string text = local.ToString();
                    var fields = text.Split(':');
                    var back = GameProgress.FromString(text).ToString().Split(':');
                    // Field 17 is the time played and can change between the two ToString calls,
                    // so the round trip compares every other field.
                    Assert.Equal(fields.Where((f, i) => i != 17), back.Where((f, i) => i != 17));
                    // Field 1 is chips, field 5 the name and field 9 the games won. With 9000
                    // cloud chips against 500 local, the merge is expected to take the cloud's
                    // name and win count.
                    fields[1] = "9000";
                    fields[5] = "Cloud";
                    fields[9] = "7";
                    local.MergeWith(GameProgress.FromString(string.Join(":", fields)));
                    Assert.Equal("Cloud", ZPlayerPrefs.GetString("playerName"));
                    Assert.Equal(7, local.SoVanThang);
                });
                // The merge leaves a reload offer on CanvasNoti. Tapping Ok accepts it and the
                // wait lets the reload happen.
                Host.Execute("show CanvasNoti");
                Host.Execute("tap CanvasNoti/BoardNoti(Clone)/ButtonOk");
                Host.Wait(1);
            });
        }
        finally
        {
            SceneManager.sceneLoaded -= count;
        }
        Assert.Contains(lines, l => l.StartsWith("[notice]") && l.Contains(NgonNguFactory.Instance.SceneReload.Replace("\n", " ")));
        // One load comes from Host.Start and one from the accepted reload.
        Assert.Equal(2, loads);
        Assert.Equal("MenuStart", SceneManager.GetActiveScene().name);
    }

    // H1: Util's money text, random picks, picture URL, friend pick, avatar cache files and folder cleanup.
    [Fact]
    public void Util_helpers_return_what_they_compute()
    {
        string data = TestEnv.Fresh();
        var culture = CultureInfo.CurrentCulture;
        // Invariant culture makes the expected grouping "45,000,000" independent of the machine.
        // The old culture is put back at the end.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Run(() =>
        {
            var lang = NgonNguFactory.Instance;
            // At 2.5e9 and 2.5e8 the short unit words are expected ("2" and "250" before them).
            // Below that, and for negatives, the full grouped number is expected.
            Assert.Equal(("2" + lang.TyShort, "250" + lang.TrieuShort, "45,000,000", "-5,000,000,000"),
                (Util.MoneyToString(2.5e9f), Util.MoneyToString(2.5e8f), Util.MoneyToString(4.5e7f), Util.MoneyToString(-5e9f)));
            // Both answers are forced: once the excluded values are removed, 1 is the only value
            // left in each range, so the test cannot depend on the random draw.
            Assert.Equal((1, 1), (Util.RandomKhac(0, 2, 0), Util.RandomKhac(0, 3, new List<int> { 0, 2 })));
            var seats = Util.RandomNguoiChoi(new ThongSoVanBai(4, 10, 1, KieuChoi.TruyenThong));
            Assert.Equal(4, seats.Select(p => p.IdAvt).Distinct().Count());
            // Every random opponent uses an avatar id from 9 to 17 and the name the language gives
            // that avatar.
            Assert.All(seats, p => Assert.True(p.IdAvt >= 9 && p.IdAvt < 18 && p.Ten == lang.Name(p.IdAvt)));
            var newcomer = Util.RandomNguoiChoiMoi(2, seats, 1);
            Assert.DoesNotContain(newcomer.IdAvt, seats.Select(p => p.IdAvt));
            Assert.Equal(("/7/picture?g&width=128&type=square", "/7/picture"), (Util.GetPictureURL("7", 128, null, "square"), Util.GetPictureURL("7")));
            var friend = Util.RandomFriend(new List<object> { new Dictionary<string, object> { ["id"] = "42", ["first_name"] = "Lan" } });
            Assert.Equal(("42", "Lan"), (friend["id"], friend["first_name"]));

            string folder = Path.Combine(data, "avatars");
            var texture = new Texture2D(128, 128);
            // The same bytes written must come back. Saving { 9 } over { 1, 2, 3 } then shows that
            // the shorter save replaced the whole file and left none of the old bytes.
            texture.LoadImage(new byte[] { 1, 2, 3 });
            Util.SaveTextureToFile(folder, texture, "a.png");
            Assert.True(Util.CheckExistFile(Path.Combine(folder, "a.png")));
            Assert.Equal(new byte[] { 1, 2, 3 }, Util.LoadSpriteFromFile(folder, "a.png").EncodeToPNG());
            texture.LoadImage(new byte[] { 9 });
            Util.SaveTextureToFile(folder, texture, "a.png");   // a smaller image over the cached one
            Assert.Equal(new byte[] { 9 }, Util.LoadSpriteFromFile(folder, "a.png").EncodeToPNG());
            // A file that does not exist falls back to the sprite named NoneAvatar.
            Assert.NotEqual("NoneAvatar", Util.LoadAvatarSprite(folder, "a.png").name);
            Assert.Equal("NoneAvatar", Util.LoadAvatarSprite(folder, "b.png").name);
            File.WriteAllText(Path.Combine(folder, "keep.txt"), "");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "x.png"), "");
            // Only .png files at the top level go: keep.txt stays, and sub/x.png is checked later.
            Util.DeleteAllPngInFolder(folder);
            Assert.Equal(new[] { "keep.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName));
            // Every top-level file goes, but files in subfolders stay.
            Util.DeleteAllFileInFolder(folder);
            Assert.Empty(Directory.GetFiles(folder));
            Assert.True(File.Exists(Path.Combine(folder, "sub", "x.png")));
            Util.RemoveFile(Path.Combine(folder, "sub", "x.png"));
            Assert.False(Util.CheckExistFile(Path.Combine(folder, "sub", "x.png")));
        });
        CultureInfo.CurrentCulture = culture;
    }

    // H1: offline, the connection check answers false and the location keeps its defaults.
    [Fact]
    public void Offline_helpers_answer_false_and_keep_the_default_location()
    {
        TestEnv.Fresh();
        bool? online = null;
        Engine.Run(() =>
        {
            var runner = new GameObject("Runner").AddComponent<Runner>();
            // online stays null until the callback runs. Assert.False on a bool? also fails on
            // null, so the wait below must cover the check.
            runner.StartCoroutine(Util.checkInternetConnection(ok => online = ok));
            runner.StartCoroutine(LocationFromIP.RequestLocation());
        });
        Engine.Wait(0.5f);
        Assert.False(online);
        // With no connection, the location prefs are expected to keep their default values.
        Engine.Run(() => Assert.Equal(("Earth", "https://ipdata.co/flags/vn.png", "Ruins "),
            (ZPlayerPrefs.GetString("country"), ZPlayerPrefs.GetString("flag"), ZPlayerPrefs.GetString("city"))));
    }

    // H1: the card helpers: Check.checkValid, BitsHandle and GZipCompress, Testing's sample hands, Card.GetName.
    [Fact]
    public void Card_helpers_return_what_they_compute()
    {
        var check = new Check();
        // The codes match GameRules.KiemTraBaiHopLe for the same hands: single 1, pair 2, straight
        // 5, three pairs 15, and 0 for two ranks or Q K 2.
        Assert.Equal(new[] { 1, 2, 0, 5, 15, 0 }, new[] { new[] { 7 }, new[] { 0, 1 }, new[] { 0, 4 }, new[] { 0, 4, 8 },
            new[] { 0, 1, 4, 5, 8, 9 }, new[] { 40, 44, 48 } }.Select(c => check.checkValid(new ArrayList(c), c.Length)));
        // Each card sets its own bit: {3, 0, 5} gives 1 + 8 + 32 = 41. Decoding gives the bits
        // back in ascending order.
        Assert.Equal(41UL, BitsHandle.ListToUlong(new List<int> { 3, 0, 5 }));
        Assert.Equal(new[] { 0, 3, 5 }, BitsHandle.UlongToList(41UL));
        Assert.Equal("Tiến Lên", GZipCompress.Unzip(GZipCompress.Zip("Tiến Lên")));
        // Invokes every public static Testing method that returns List<int>, with no arguments.
        // Each must give 13 distinct cards from 0 to 51.
        var hands = typeof(Testing).GetMethods().Where(m => m.IsStatic && m.ReturnType == typeof(List<int>))
            .Select(m => (List<int>)m.Invoke(null, null)).ToList();
        Assert.Equal(12, hands.Count);
        Assert.All(hands, h => Assert.True(h.Count == 13 && h.Distinct().Count() == 13 && h.All(c => c >= 0 && c < 52)));
        Assert.Equal(14, QuetBai.Scan(Testing.TestRongCuon()).Max(h => h.Type)); // the twelve-card straight
        Assert.Equal(("A bich", "2 chuong", "J co", "K co"),
            (CaldeLix.Card.GetName(0), CaldeLix.Card.GetName(5), CaldeLix.Card.GetName(43), CaldeLix.Card.GetName(51)));
    }
}
