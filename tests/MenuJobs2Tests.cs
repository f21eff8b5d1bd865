using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using TienLen;
using TienLen.NgonNgu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestEnv;

// The menu jobs from medals to cross-promotion, each played through the menu scene as the example builds it.
public class MenuJobs2Tests
{
    const string Ok = "tap CanvasNoti/BoardNoti(Clone)/ButtonOk";

    static List<string> Notices(List<string> lines) => lines.Where(l => l.StartsWith("[notice]")).ToList();

    // Each notice i shows fragment i (notices print line breaks as spaces).
    static void Shown(List<string> lines, params string[] fragments)
    {
        var notices = Notices(lines);
        Assert.Equal(fragments.Length, notices.Count);
        for (int i = 0; i < fragments.Length; i++) Assert.Contains(fragments[i].Replace("\n", " "), notices[i]);
    }

    // M10: the medals earned by chips and by play and watch time are announced once each, then shown; a tap tells one.
    [Fact]
    public void M10_medals_are_announced_once_and_tell_their_info_on_tap()
    {
        TestEnv.FirstRun("Mai");
        Engine.Run(() =>
        {
            // Under ZPlayerPrefs: a chip write through it would unlock achievement 20 in the process-wide GameManager.
            ObscuredPrefs.SetString("chipPlayer", "200000000000");
            ZPlayerPrefs.SetFloat("timePlayer", 90000);
            ZPlayerPrefs.SetFloat("timeWatchVideo", 600);
        });
        var L = NgonNguFactory.Instance;
        string chips = L.MedalName((int)MedalType.ConBacHangBet), time = L.MedalName((int)MedalType.BacDauBoiTinhHangNhi);
        var lines = Typed("scene MenuStart", Ok, Ok);
        Shown(lines, "Mai " + L.ReceivedMedal, time);
        Assert.Contains(chips, Notices(lines)[0]);
        Assert.Contains(L.MedalRequirement((int)MedalType.ConBacHangBet), Notices(lines)[0]);
        Engine.Run(() => Assert.Equal((1, 1), (ZPlayerPrefs.GetInt("ConBacHangBet"), ZPlayerPrefs.GetInt("BacDauBoiTinhHangNhi"))));

        lines = Typed("scene MenuStart", "wait 0.2", "tap Canvas/Medals/MedalContent/Medal(Clone)[1]");
        Shown(lines, L.MedalInfos((int)MedalType.ConBacHangBet));
        Assert.Contains(L.Awarded, Notices(lines)[0]);
        Assert.Equal(2, Host.FindPath("Canvas/Medals/MedalContent").transform.childCount);
    }

    // M11: empty fields and mismatched passwords are refused; a taken email fails, a new one signs up; sign-in fails
    // on a wrong password, asks an unverified account to verify, and signs a verified one in.
    [Fact]
    public void M11_sign_up_and_sign_in_report_each_refusal_and_outcome()
    {
        string data = TestEnv.FirstRun();
        string hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("old@mail.vn\nsecret1")));
        File.WriteAllText(Path.Combine(data, "accounts.json"),
            "{\"old@mail.vn\":{\"uid\":\"u1\",\"passwordHash\":\"" + hash + "\",\"verified\":false,\"name\":\"Old\"}}");
        var lines = Typed("tap Canvas/ButtonLogin", "tap Canvas/PopupLogin/ButtonLogin",
            "set Canvas/PopupLogin/Email old@mail.vn", "set Canvas/PopupLogin/Password secret1", "tap Canvas/PopupLogin/ButtonSignup",
            "set Canvas/PopupLogin/Confirm/ConfirmPassword secret2", "tap Canvas/PopupLogin/ButtonSignup",
            "set Canvas/PopupLogin/Confirm/ConfirmPassword secret1", "tap Canvas/PopupLogin/ButtonSignup", Ok,
            "set Canvas/PopupLogin/Email new@mail.vn", "tap Canvas/PopupLogin/ButtonSignup", Ok,
            "set Canvas/PopupLogin/Password wrong", "tap Canvas/PopupLogin/ButtonLogin", Ok,
            "set Canvas/PopupLogin/Email old@mail.vn", "set Canvas/PopupLogin/Password secret1", "tap Canvas/PopupLogin/ButtonLogin", Ok,
            "set Canvas/PopupLogin/Email new@mail.vn", "tap Canvas/PopupLogin/ButtonLogin");
        var L = NgonNguFactory.Instance;
        Shown(lines, L.EnterEmailAndPass, L.VerifyPassFailed, L.SignupFailed, L.SignupSuccessful, L.LoginFailed,
            L.LoginVerifyEmail, L.LoginSuccessful);
        Assert.Null(Host.FindPath("Canvas/PopupLogin"));
        string uid = (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(data, "accounts.json")))["new@mail.vn"]["uid"];
        Engine.Run(() => Assert.Equal(uid, ZPlayerPrefs.GetString("fireBaseId")));
        // A failed sign-in while signed in tells only that it failed.
        lines = Typed(Ok, "tap Canvas/ButtonLogin", "set Canvas/PopupLogin/Password wrong", "tap Canvas/PopupLogin/ButtonLogin", "wait 1");
        Shown(lines, L.LoginFailed);
    }

    // M12: the settings popup's texts, the report link, and the sound and voice switches, applied at once and kept.
    [Fact]
    public void M12_settings_show_their_texts_open_the_report_link_and_switch_sound_and_voice()
    {
        TestEnv.FirstRun();
        TestEnv.Type("tap Canvas/ButtonSetting", "tap Canvas/PopupSetting/ButtonReport");
        var L = NgonNguFactory.Instance;
        Assert.Equal(new[] { L.Setting.ToUpper(), L.Sound, L.Voice, L.Language_Name_Avatar, L.ReportError },
            new[] { "Title", "Sound", "Voice", "ButtonLanguage/Text", "ButtonReport/Text" }.Select(p => Text("Canvas/PopupSetting/" + p)));
        Assert.Equal(new[] { L.ReportLink }, Engine.OpenedUrls);

        TestEnv.Type("tap Canvas/PopupSetting/SwitchSound", "tap Canvas/PopupSetting/SwitchVoice");
        Assert.Equal((0f, false), (AudioListener.volume, Switcher.Get("giong_noi")));
        Assert.Contains("SwitchVoice/Off", Host.Show("Canvas/PopupSetting"));
        Assert.Contains(Typed("scene MenuStart"), l => l.StartsWith("[sound] ") && l.EndsWith(" (muted)"));
        TestEnv.Type("tap Canvas/ButtonSetting", "tap Canvas/PopupSetting/SwitchSound");
        Assert.DoesNotContain(Typed("scene MenuStart"), l => l.EndsWith(" (muted)"));
    }

    // M13: English chosen from the settings shows every later text in English, and Vietnamese back in Vietnamese.
    [Fact]
    public void M13_the_chosen_language_shows_in_every_later_text()
    {
        string data = TestEnv.FirstRun("Mai");   // in Vietnamese
        try
        {
            void Choose(string button) => TestEnv.Type("tap Canvas/ButtonSetting", "tap Canvas/PopupSetting/ButtonLanguage",
                "tap Canvas/PopupLanguage/" + button, "tap Canvas/PopupLanguage/ButtonNext");
            Choose("ButtonEnglish");
            Assert.Equal("Next", Text("Canvas/PopupName/ButtonNext/Text"));
            TestEnv.Type("tap Canvas/PopupName/ButtonNext", "tap Canvas/PopupAvatar/ButtonStart", "scene MenuStart");
            Assert.Equal(("Hi Mai! Welcome back!", "Setting"), (Text("Canvas/Lily/Chat/Text"), Text("Canvas/ButtonSetting/Text")));
            // Signing in to an account whose data came from another device asks before this device's data is deleted.
            string hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("old@mail.vn\nsecret1")));
            File.WriteAllText(Path.Combine(data, "accounts.json"), "{\"old@mail.vn\":{\"uid\":\"u1\",\"passwordHash\":\"" + hash + "\",\"verified\":true}}");
            Engine.Run(() => Firebase.Database.FirebaseDatabase.DefaultInstance.GetReference("users/u1/uniqueId").SetValueAsync("other-device"));
            TestEnv.Type("tap Canvas/ButtonLogin", "set Canvas/PopupLogin/Email old@mail.vn", "set Canvas/PopupLogin/Password secret1",
                "tap Canvas/PopupLogin/ButtonLogin");
            Assert.StartsWith("Account already exists.", Text("CanvasNoti/BoardChoose(Clone)/Content"));
            Assert.Equal(("Alert", "Delete All", "Cancel"), (Text("CanvasNoti/BoardChoose(Clone)/Title"),
                Text("CanvasNoti/BoardChoose(Clone)/ButtonYes/Text"), Text("CanvasNoti/BoardChoose(Clone)/ButtonNo/Text")));
            TestEnv.Type("tap Canvas/ButtonSetting");
            Assert.Equal(("SETTING", "Sound"), (Text("Canvas/PopupSetting/Title"), Text("Canvas/PopupSetting/Sound")));
            Engine.Run(() => Assert.Equal("english", ZPlayerPrefs.GetString("language")));

            Choose("ButtonVietNam");
            Assert.Equal("Tiếp", Text("Canvas/PopupName/ButtonNext/Text"));
        }
        finally
        {
            Engine.Run(() => ZPlayerPrefs.SetString("language", "vietnamese"));
            NgonNguFactory.ResetNgonNgu();
        }
    }

    // M14: after 30 games Escape asks for a rating (Later, No with feedback, Ok to the store), once declined or given it
    // only confirms the exit; confirming quits.
    [Fact]
    public void M14_escape_asks_for_a_rating_after_30_games_then_confirms_exit_and_quits()
    {
        TestEnv.FirstRun();
        Engine.Run(() => { while (GameManager.Instance.SoVanDaChoi < 30) GameManager.Instance.FinishMatch(2, 0, 0); });
        const string rate = "tap CanvasNoti/BoardChoose3(Clone)/", choose = "tap CanvasNoti/BoardChoose(Clone)/";
        var lines = Typed("key Escape", rate + "ButtonLater", choose + "ButtonNo",
            "key Escape", rate + "ButtonNo", choose + "ButtonYes", "key Escape", choose + "ButtonNo");
        Engine.Run(() => Switcher.Set("rate_us", true));
        lines.AddRange(Typed("key Escape", rate + "ButtonYes", choose + "ButtonYes", "wait 2"));
        var L = NgonNguFactory.Instance;
        Shown(lines, L.RateUsRequire, L.ExitGame, L.RateUsRequire, L.FeedbackRequire, L.ExitGame, L.RateUsRequire, L.ExitGame);
        Assert.Equal(new[] { L.ReportLink, "market://details?id=" + Application.identifier }, Engine.OpenedUrls);
        Assert.True(Engine.QuitRequested);
        Assert.False(Switcher.Get("rate_us"));
    }

    // M15: Lily welcomes back by name; a tap on her closes or opens a chat line, her ButtonSexy a cheeky one; opening
    // and closing a popup hides her and brings a chat line. (Her guide steps need StartGuide, which nothing calls.)
    [Fact]
    public void M15_lily_welcomes_chats_and_teases()
    {
        TestEnv.FirstRun("Mai");
        var L = NgonNguFactory.Instance;
        var chats = Enumerable.Range(0, NgonNguFactory.GuideChatCount).Select(L.GuideChat).ToList();
        var cheeky = Enumerable.Range(0, NgonNguFactory.GuideChatSexCount).Select(L.LilySexy).ToList();
        TestEnv.Type("scene MenuStart");
        Assert.Equal(L.Chao + " Mai! " + L.WelcomeBack, Text("Canvas/Lily/Chat/Text"));
        TestEnv.Type("tap Canvas/Lily/Guide");
        Assert.Null(Host.FindPath("Canvas/Lily/Chat"));
        TestEnv.Type("tap Canvas/Lily/Guide");
        Assert.Contains(Text("Canvas/Lily/Chat/Text"), chats);
        TestEnv.Type("tap Canvas/Lily/Guide/ButtonSexy");
        Assert.Contains(Text("Canvas/Lily/Chat/Text"), cheeky);
        TestEnv.Type("tap Canvas/Lily/Chat", "tap Canvas/ButtonPlay");
        Assert.Equal((null, null), (Host.FindPath("Canvas/Lily/Chat"), Host.FindPath("Canvas/Lily/Guide")));
        TestEnv.Type("tap Canvas/PopupTaoBan/ButtonClose");
        Assert.NotNull(Host.FindPath("Canvas/Lily/Guide"));
        Assert.Contains(Text("Canvas/Lily/Chat/Text"), chats);
    }

    // M16: the menu loops the morning track before noon, the afternoon and night one after.
    [Fact]
    public void M16_the_menu_music_follows_the_hour()
    {
        int before = DateTime.Now.Hour;
        var lines = Capture(() => { TestEnv.Fresh(); Host.Start(); });
        var hours = new[] { before, DateTime.Now.Hour }.Select(h => h < 12 ? "catchy-comedy-jazz" : "grenadier-jazz");
        var music = Host.FindPath("AudioBackground").GetComponent<AudioSource>();
        Assert.Contains(music.clip.name, hours);
        Assert.True(music.loop && music.isPlaying);
        Assert.Contains("[sound] " + music.clip.name, lines);
    }

    // M17: the chip label follows the gift, a video reward, any stored change, and still does after the menu reloads.
    [Fact]
    public void M17_the_chip_label_follows_every_chip_change()
    {
        TestEnv.FirstRun();
        Assert.Equal("100", Text("Canvas/Money"));
        TestEnv.Type("tap Canvas/ButtonMakeMoney", "tap Canvas/PopupThemXu/MainBody/ButtonVideo", Ok);
        Assert.Equal("130", Text("Canvas/Money"));
        Engine.Run(() => ZPlayerPrefs.SetLong("chipPlayer", 1234567));
        Assert.Equal("1.234.567", Text("Canvas/Money"));
        TestEnv.Type("scene MenuStart", "tap Canvas/ButtonMakeMoney", "tap Canvas/PopupThemXu/MainBody/ButtonVideo");
        Engine.Run(() => Assert.Equal(ZPlayerPrefs.GetLong("chipPlayer").ToString("N0", Const.CultureXu), Text("Canvas/Money")));
        Assert.NotEqual("1.234.567", Text("Canvas/Money"));
        Assert.Empty(Engine.Exceptions);
    }

    // M18: each of the five app buttons opens its store page, More the maker's page.
    [Fact]
    public void M18_cross_promotion_buttons_open_the_store_addresses()
    {
        TestEnv.FirstRun();
        TestEnv.Type(new[] { "tienlen", "phom", "binh", "klondike", "big2", "More" }.Select(b => "tap Canvas/MyAds/" + b).ToArray());
        var urls = Engine.OpenedUrls;
        Assert.Equal(6, urls.Distinct().Count());
        Assert.All(urls.Take(5), u => Assert.StartsWith("market://details?id=", u));
        Assert.StartsWith("https://play.google.com/store/apps/dev?id=", urls[5]);
    }
}
