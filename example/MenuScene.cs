// Builds scene 0 "MenuStart" in code, as its scene file would: the objects and components the menu's scripts look
// up or are given, their inspector fields, and the buttons, dropdown and slider wired with persistent calls.
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Scenes;

public static class MenuScene
{
    /// <summary>
    /// Shared with Popup, which wires every opener and every ButtonClose to this GuideMenuStart.
    /// Build assigns it before its first Popup call, so any Popup call placed above that point
    /// would wire to null. Each Build replaces it with the new scene's Lily.
    /// </summary>
    static GuideMenuStart lily;

    public static void Build()
    {
        // FirebaseManager keeps its object across scenes (a later visit wires the buttons to the one already there), and
        // AchievementNoti on it listens from the start to save the progress after each change.
        var fb = Object.FindObjectOfType<FirebaseManager>();
        // A new FirebaseManager and its AchievementNoti are made only when none is found, so
        // neither is ever doubled.
        if (fb == null)
        {
            fb = Obj("FirebaseManager").AddComponent<FirebaseManager>();
            fb.gameObject.AddComponent<AchievementNoti>();
        }
        Obj("AudioBackground").AddComponent<AudioSource>();
        var manager = Obj("Manager");
        // Manager holds IAPInitialization, ExitGame and FirstRun. The ExitGame is wired to
        // ButtonExit below, and FirstRun is given the language popup.
        manager.AddComponent<IAPInitialization>();
        var exit = manager.AddComponent<ExitGame>();
        var firstRun = manager.AddComponent<FirstRun>();

        var canvas = Obj("Canvas").transform;
        canvas.gameObject.AddComponent<Canvas>();
        var menu = canvas.gameObject.AddComponent<MenuStart>();
        menu.TitleBarText = Label("TitleBar", canvas);
        var money = Label("Money", canvas);
        // The money updater is given the same Text it sits on.
        money.gameObject.AddComponent<UpdateLabelMakeMoney>().moneyLabel = money;
        var medals = Obj("Medals", canvas).AddComponent<HuanChuong>();
        // MedalContent is a child of the Medals object itself.
        medals.MedalContent = Obj("MedalContent", medals.transform);

        // Lily: tap her for a chat line (or the next guide step), her ButtonSexy for a cheeky one, the bubble to close it.
        var lilyObj = Obj("Lily", canvas);
        lily = lilyObj.AddComponent<GuideMenuStart>();
        // On returns the button, so .gameObject here is the Guide button's own object, and
        // ButtonSexy is made as its child.
        lily.objGuide = Btn("Guide", lilyObj.transform).On(lily, "NextState").gameObject;
        Btn("ButtonSexy", lily.objGuide.transform).On(lily, "SexyAction");
        // Tapping the bubble calls both OnClickNext and TurnOffChat, as two calls on the same
        // button.
        var chat = Btn("Chat", lilyObj.transform).On(lily, "OnClickNext").On(lily, "TurnOffChat");
        chat.gameObject.AddComponent<Animator>().SetStateLength("Appear", 0.5f);
        lily.objChat = chat.gameObject;
        lily.objText = Label("Text", chat.transform).gameObject;
        // Empty arrays rather than null: this build gives Lily no touch targets and no scripted
        // lines.
        lily.listTouch = new GameObject[0];
        lily.listTexts = new string[0];

        var btnPlay = Btn("ButtonPlay", canvas);
        var btnMakeMoney = Btn("ButtonMakeMoney", canvas);
        menu.MakeMoneyIconText = Label("Text", btnMakeMoney.transform);
        var btnLeaderboard = Btn("ButtonLeaderboard", canvas);
        menu.LeaderboardIconText = Label("Text", btnLeaderboard.transform);
        var btnAchievement = Btn("ButtonAchievement", canvas);
        menu.AchievementText = Label("Text", btnAchievement.transform);
        var btnSetting = Btn("ButtonSetting", canvas);
        menu.SettingIconText = Label("Text", btnSetting.transform);
        var btnLogin = Btn("ButtonLogin", canvas);
        Btn("ButtonExit", canvas).On(exit, "ThoatMenuStart");
        var ads = Obj("MyAds", canvas);
        var myAds = ads.AddComponent<MyAdsApp>();
        // Each app name serves both as the button's object name and as the string passed to
        // OpenApp, so the "phom" button calls OpenApp("phom").
        foreach (var app in new[] { "tienlen", "phom", "binh", "klondike", "big2" })
            Btn(app, ads.transform).On(myAds, "OpenApp", app);
        Btn("More", ads.transform).On(myAds, "OpenStore");

        // First run: language, then name, then avatar.
        var language = Obj("PopupLanguage", canvas);
        var inputLanguage = language.AddComponent<InputLanguage>();
        // Each language button passes its own string to Select and is also kept on InputLanguage
        // under its field.
        inputLanguage.English = Btn("ButtonEnglish", language.transform).On(inputLanguage, "Select", "english");
        inputLanguage.VietNam = Btn("ButtonVietNam", language.transform).On(inputLanguage, "Select", "vietnamese");
        firstRun.PopupLanguage = language;
        var name = Obj("PopupName", canvas);
        // Next on the language popup shows the name popup and hides the language popup. The
        // settings ButtonLanguage further down reopens this same popup, so Next leads on from
        // there too.
        Btn("ButtonNext", language.transform).On(name, "SetActive", true).On(language, "SetActive", false);
        var inputName = name.AddComponent<InputName>();
        inputName.WelcomeText = Label("Welcome", name.transform);
        inputName.inputName = Add<InputField>("InputName", name.transform);
        inputName.InputFieldText = Label("Placeholder", inputName.inputName.transform);
        inputName.NoteText = Label("Note", name.transform);
        // The name popup's own ButtonNext saves the name, and its Text child becomes
        // InputName.ButtonText.
        inputName.ButtonText = Label("Text", Btn("ButtonNext", name.transform).On(inputName, "SavePlayerName").transform);
        var avatar = Obj("PopupAvatar", canvas);
        inputName.ChonAvatar = avatar;
        var avatars = avatar.AddComponent<SelectAvatarManager>();
        avatars.Title = Label("Title", avatar.transform);
        avatars.contentElement = Obj("Content", avatar.transform);
        avatars.borderAvatarElement = Add<Image>("Border", avatar.transform).gameObject;
        var templates = Obj("Templates", avatar.transform);
        // The inactive Templates holder keeps the avatar element template out of view while
        // SelectAvatarManager holds a reference to it.
        templates.SetActive(false);
        var element = Btn("AvatarElement", templates.transform);
        element.On(element.gameObject.AddComponent<SelectAvatarElement>(), "SelectAvatar");
        avatars.avatarElement = element.gameObject;
        // ButtonStart saves the avatar and starts Lily's guide, ending the first-run chain of
        // language, name and avatar.
        avatars.Button = Label("Text", Btn("ButtonStart", avatar.transform).On(avatars, "SaveAvatar").On(lily, "StartGuide").transform);
        // All three first-run popups start hidden, after their wiring is done.
        foreach (var p in new[] { language, name, avatar }) p.SetActive(false);

        // Make money: balance, dealer mini-game, video, purchases.
        var themXu = Popup("PopupThemXu", canvas, btnMakeMoney);
        var popupThemXu = themXu.AddComponent<PopupThemXu>();
        popupThemXu.Top = Obj("Top", themXu.transform);
        popupThemXu.TitleText = Label("Title", popupThemXu.Top.transform);
        popupThemXu.XuPlayer = Label("XuPlayer", popupThemXu.Top.transform);
        popupThemXu.ButtonNapCard = Obj("ButtonNapCard", popupThemXu.Top.transform);
        var main = popupThemXu.MainBody = Obj("MainBody", themXu.transform);
        var dealer = Btn("ButtonDealer", main.transform);
        popupThemXu.DealerLabelText = Label("Text", dealer.transform);
        popupThemXu.ChiaBaiXu = Label("Xu", dealer.transform);
        var video = Btn("ButtonVideo", main.transform);
        video.On(video.gameObject.AddComponent<VideoPlatform>(), "PlayVideoAd");
        popupThemXu.WatchVideoLabelText = Label("Text", video.transform);
        popupThemXu.XemVideoXu = Label("Xu", video.transform);
        var purchase = Btn("ButtonPurchase", main.transform);
        popupThemXu.PurchaseLabelText = Label("Text", purchase.transform);

        var nap = popupThemXu.NapCardBody = Obj("NapCardBody", themXu.transform);
        // The purchase button swaps MainBody for NapCardBody, and ButtonBack below swaps them
        // back.
        purchase.On(nap, "SetActive", true).On(main, "SetActive", false);
        var cardPrice = nap.AddComponent<CardPrice>();
        var charge = nap.AddComponent<CardChargeManager>();
        charge.TitleText = Label("Title", nap.transform);
        // Each id is both the card's name suffix (Card10k, Card20k and so on) and its IAPButton
        // productId.
        string[] ids = { "10k", "20k", "50k", "100k", "200k", "500k" };
        // The arrays are sized 6 to match ids, and slot i holds the labels of card ids[i], so
        // adding an id needs these sizes raised too.
        cardPrice.Prices = new Text[6];
        cardPrice.Gia = new Text[6];
        cardPrice.Bonus = new Text[6];
        for (int i = 0; i < ids.Length; i++)
        {
            var card = Btn("Card" + ids[i], nap.transform);
            var iap = card.gameObject.AddComponent<IAPButton>();
            iap.productId = ids[i];
            // Tapping a card starts its purchase. Completion and failure events go to the
            // CardChargeManager on the same NapCardBody.
            card.On(iap, "PurchaseProduct");
            iap.onPurchaseComplete.AddPersistentListener(charge, "PurchaseComplete");
            iap.onPurchaseFailed.AddPersistentListener(charge, "PurchaseFailed");
            cardPrice.Prices[i] = Label("Price", card.transform);
            cardPrice.Gia[i] = Label("Gia", card.transform);
            cardPrice.Bonus[i] = Label("Bonus", card.transform);
        }
        Btn("ButtonBack", nap.transform).On(nap, "SetActive", false).On(main, "SetActive", true);

        // Dealer: swipe ChiaBai/Table/BackMiddle toward the seat the hand points at (0 down-left, 1 right, 2 up, 3 left).
        var chiaBai = popupThemXu.ChiaBai = Obj("ChiaBai", themXu.transform);
        // The dealer button shows ChiaBai and hides both MainBody and Top. These two are the
        // objects handed to WaiterDiv below as baseMoney and backMoney.
        dealer.On(chiaBai, "SetActive", true).On(main, "SetActive", false).On(popupThemXu.Top, "SetActive", false);
        var seats = chiaBai.AddComponent<PlayerAvatars>();
        var div = chiaBai.AddComponent<WaiterDiv>();
        seats.PlayerObjs = new GameObject[4];
        seats.AvatarImages = new Image[4];
        seats.NameTexts = new Text[4];
        seats.XuTexts = new Text[4];
        div.backCards = new GameObject[4];
        // Seat i is Player i under ChiaBai, and each of the five arrays at index i points into
        // that seat.
        for (int i = 0; i < 4; i++)
        {
            var seat = seats.PlayerObjs[i] = Obj("Player" + i, chiaBai.transform);
            seats.AvatarImages[i] = Add<Image>("Avatar", seat.transform);
            seats.NameTexts[i] = Label("Name", seat.transform);
            seats.XuTexts[i] = Label("Xu", seat.transform);
            div.backCards[i] = Add<Image>("BackCard", seat.transform).gameObject;
        }
        // div.players is the same array object as seats.PlayerObjs, not a copy.
        div.players = seats.PlayerObjs;
        div.playerAvatar = seats;
        var table = Obj("Table", chiaBai.transform);
        div.backMiddle = Add<Image>("BackMiddle", table.transform).gameObject;
        div.handAnimation = Add<Animation>("Hand", table.transform);
        div.card = Add<Image>("Card", table.transform).gameObject;
        // The dealing card starts hidden, and the counter label starts at "52".
        div.card.SetActive(false);
        div.numberCardLeft = Label("CardsLeft", chiaBai.transform);
        div.numberCardLeft.text = "52";
        div.baseMoney = main;
        div.backMoney = popupThemXu.Top;
        Btn("ButtonExit", chiaBai.transform).On(div, "ExitWaiterDiv");
        // Both sub-bodies are hidden only after all wiring is done, so MainBody and Top are the
        // parts visible when the popup opens.
        nap.SetActive(false);
        chiaBai.SetActive(false);

        // Create table: mode dropdown, stake slider (index into the level's three stakes), Play.
        var taoBan = Popup("PopupTaoBan", canvas, btnPlay);
        // Besides opening the popup and turning off Lily's chat through Popup, ButtonPlay also
        // calls her OnOffPlayPopup.
        btnPlay.On(lily, "OnOffPlayPopup");
        var popupTaoBan = taoBan.AddComponent<PopupTaoBan>();
        popupTaoBan.PopupTitle = Label("Title", taoBan.transform);
        popupTaoBan.CapDoTitle = Label("CapDoTitle", taoBan.transform);
        popupTaoBan.CapDoText = Label("CapDo", taoBan.transform);
        popupTaoBan.KieuChoiTitle = Label("KieuChoiTitle", taoBan.transform);
        popupTaoBan.KieuChoiDropDown = Add<Dropdown>("KieuChoi", taoBan.transform);
        popupTaoBan.KieuChoiDropDown.onValueChanged.AddPersistentListener(popupTaoBan, "UpdateKieuChoi");
        popupTaoBan.MucCuocTitle = Label("MucCuocTitle", taoBan.transform);
        popupTaoBan.MucCuocText = Label("MucCuoc", taoBan.transform);
        var slider = popupTaoBan.SliderMucCuoc = Add<Slider>("SliderMucCuoc", taoBan.transform);
        // With whole numbers from 0 to 2, the slider has exactly three positions: 0, 1 and 2.
        slider.minValue = 0;
        slider.maxValue = 2;
        slider.wholeNumbers = true;
        slider.onValueChanged.AddPersistentListener(popupTaoBan, "UpdateMucCuoc");
        popupTaoBan.PlayText = Label("Text", Btn("ButtonPlay", taoBan.transform).On(popupTaoBan, "LoadPlayScene").transform);
        popupTaoBan.PopupThemXu = themXu;
        // Finds the ButtonClose that Popup made directly under taoBan and adds a call that shows
        // Lily's Guide object, alongside the hide and NextSelectPopup calls already on it.
        taoBan.transform.Find("ButtonClose").GetComponent<Button>().On(lily.objGuide, "SetActive", true);

        // Leaderboard: LeaderManager stays active (FirebaseManager reaches it on scene load); its Panel is the popup.
        var leaders = Obj("Leaderboard", canvas).AddComponent<LeaderManager>();
        // The popup is the Panel child, so the open and close buttons never hide the Leaderboard
        // object itself.
        var panel = Popup("Panel", leaders.transform, btnLeaderboard);
        // Opening the leaderboard also starts the top listener and asks for the player's rank.
        btnLeaderboard.On(fb, "StartListenerLeaderboardTop").On(fb, "GetMyRankLeaderboard");
        leaders.myRankRange = Label("MyRankRange", panel.transform);
        leaders.connectRequirement = Label("ConnectRequirement", panel.transform).gameObject;
        leaders.listRankScroll = new ScrollRect[2];
        leaders.contentGrid = new GameObject[2];
        // Loaded once and cloned three times into each grid as Rank1 to Rank3. Since
        // worldPositionStays is false, each clone keeps its local layout.
        var rankPrefab = Resources.Load<GameObject>("Prefab/Rank");
        string[] boards = { "MyRank", "TopRank" }; // TypeLeader order: MyRank, Top
        for (int i = 0; i < 2; i++)
        {
            var list = leaders.listRankScroll[i] = Add<ScrollRect>("List" + boards[i], panel.transform);
            var grid = leaders.contentGrid[i] = Obj("Content", list.transform);
            for (int j = 1; j <= 3; j++) Object.Instantiate(rankPrefab, grid.transform, false).name = "Rank" + j;
            grid.SetActive(false);
            // The method name is built from the board: for i = 1 the buttons call
            // ContinueLoadTopRank_First and ContinueLoadTopRank_Last with true.
            Btn("LoadFirst", list.transform).On(fb, "ContinueLoad" + boards[i] + "_First", true);
            Btn("LoadLast", list.transform).On(fb, "ContinueLoad" + boards[i] + "_Last", true);
        }
        var listMy = leaders.listRankScroll[0].gameObject;
        var listTop = leaders.listRankScroll[1].gameObject;
        // Each tab shows its own list, hides the other and refreshes its data. ListMyRank is
        // hidden below, so ListTopRank is the list shown first.
        Btn("TabMyRank", panel.transform).On(listMy, "SetActive", true).On(listTop, "SetActive", false).On(fb, "GetMyRankLeaderboard");
        Btn("TabTop", panel.transform).On(listTop, "SetActive", true).On(listMy, "SetActive", false).On(fb, "StartListenerLeaderboardTop");
        listMy.SetActive(false);

        var achievement = Popup("PopupAchievement", canvas, btnAchievement);
        var popupAchievement = achievement.AddComponent<PopupAchievement>();
        popupAchievement.AchievementText = Label("Title", achievement.transform);
        popupAchievement.ContentScroll = Obj("Content", Add<ScrollRect>("Scroll", achievement.transform).transform);

        var setting = Popup("PopupSetting", canvas, btnSetting);
        var settingPopup = setting.AddComponent<SettingPopup>();
        settingPopup.TitleText = Label("Title", setting.transform);
        settingPopup.SoundText = Label("Sound", setting.transform);
        settingPopup.VoiceText = Label("Voice", setting.transform);
        // Two switches are made: "sound" gets SwitchSound and "giong_noi" gets SwitchVoice. The
        // key string is handed to the Switcher as is.
        foreach (var key in new[] { "sound", "giong_noi" })
        {
            var button = Btn(key == "sound" ? "SwitchSound" : "SwitchVoice", setting.transform);
            var switcher = button.gameObject.AddComponent<Switcher>();
            switcher.key = key;
            switcher.objOn = Obj("On", button.transform);
            switcher.objOff = Obj("Off", button.transform);
            button.On(switcher, "Toggle");
        }
        // Changing the language reopens the first-run language popup and hides the settings.
        settingPopup.LanguageText = Label("Text", Btn("ButtonLanguage", setting.transform)
            .On(language, "SetActive", true).On(setting, "SetActive", false).transform);
        settingPopup.ReportText = Label("Text", Btn("ButtonReport", setting.transform).On(settingPopup, "OpenReport").transform);

        // Sign in / sign up: ButtonSignup first shows the Confirm row, then registers.
        var login = Popup("PopupLogin", canvas, btnLogin);
        var loginPopup = login.AddComponent<LoginPopup>();
        loginPopup.EmailField = Add<InputField>("Email", login.transform);
        loginPopup.PassField = Add<InputField>("Password", login.transform);
        var confirm = Obj("Confirm", login.transform);
        loginPopup.ConfirmPassField = Add<InputField>("ConfirmPassword", confirm.transform);
        // The confirm row starts hidden.
        confirm.SetActive(false);
        loginPopup.LoginButton = Btn("ButtonLogin", login.transform).On(loginPopup, "Login");
        loginPopup.LoginText = Label("Text", loginPopup.LoginButton.transform);
        loginPopup.SignupText = Label("Text", Btn("ButtonSignup", login.transform).On(loginPopup, "CreateAccount").transform);

        // The overlay canvas with its ContainFadeText holder, and CanvasNoti, are the holders
        // Host.Notices scans for new notices.
        Obj("ContainFadeText", Obj("CanvasOverLay").AddComponent<Canvas>().transform);
        Obj("CanvasNoti").AddComponent<Canvas>();
    }

    // An inactive panel that the opener shows (Lily's chat closes) and its ButtonClose hides.
    static GameObject Popup(string name, Transform parent, Button opener)
    {
        // The parent need not be the canvas, as with the leaderboard Panel.
        var popup = Obj(name, parent);
        // The opener shows the popup, turns off Lily's chat and sets her flag.
        opener.On(popup, "SetActive", true).On(lily, "TurnOffChat").On(lily, "SetTrueFlag");
        // Every popup gets a direct child named ButtonClose that hides the popup and moves Lily on
        // with NextSelectPopup.
        Btn("ButtonClose", popup.transform).On(popup, "SetActive", false).On(lily, "NextSelectPopup");
        // Hidden after its wiring, so every popup starts closed.
        popup.SetActive(false);
        return popup;
    }

    static Text Label(string name, Transform parent)
    {
        // A bare Text on a new child object.
        return Add<Text>(name, parent);
    }

    static Button Btn(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        // Every button carries an Image beside it, so Host.Show can report its sprite and tint and
        // Covered can count it.
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// Forwards one call to Wire and returns the same button, so calls can be chained. The argument
    /// stays null for methods that take none, such as NextState, and otherwise carries a value such
    /// as true or "english".
    /// </summary>
    static Button On(this Button button, Object target, string method, object argument = null)
    {
        Wire(button, target, method, argument);
        return button;
    }
}
