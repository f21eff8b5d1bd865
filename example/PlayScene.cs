// Builds scene 1 "Play" in code, as its scene file would: the table the play scripts are given (seats, deck, buttons,
// labels, Lily, the video offer, the top-up popup), the canvases NotiBoard and AchievementNoti look up, and Escape.
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class PlayScene
{
    public static void Build()
    {
        Obj("Manager").AddComponent<ExitGame>();
        var canvasObj = Obj("Canvas");
        canvasObj.AddComponent<Canvas>();
        var canvas = canvasObj.transform;
        var back = Sprite.Create(null, default(Rect), default(Vector2));
        back.name = "MatSau";

        // Middle of the table: the deck (all cards start in it), the dealing card, where each seat's hits and chips go.
        var table = Obj("Table", canvas).transform;
        var deck = Img("BoBai", table, back).gameObject;
        var cardsLeft = Add<Text>("SoBaiConLai", deck.transform);
        var dealing = Img("TempMatBai", table, back).gameObject;
        var hidden = Obj("MatBaiVoHinh", canvas);

        // Seats 0 (the player) to 3: avatar with the turn border, name, chips, back card, chat bubble, emotion.
        var seats = new GameObject[4];
        var avatars = new Image[4];
        var names = new Text[4];
        var chips = new Text[4];
        var emotions = new Image[4];
        GameObject[] hit = new GameObject[4], laid = new GameObject[4], money = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            var seat = seats[i] = Obj("Player" + i, canvas);
            avatars[i] = Img("Avatar", seat.transform);
            Img("Border", avatars[i].transform);
            names[i] = Add<Text>("Name", seat.transform);
            chips[i] = Add<Text>("Xu", seat.transform);
            Img("BackCard", seat.transform, back).transform.localPosition = new Vector3(100, 0, 0);
            var bubble = Img("Chat", seat.transform);
            bubble.transform.localPosition = new Vector3(0, 80, 0);
            Add<Text>("Text", bubble.transform);
            emotions[i] = Img("Emotion", seat.transform);
            hit[i] = Obj("ViTriDanh" + i, table);
            laid[i] = Obj("ViTriHa" + i, table);
            money[i] = Obj("ViTriTien" + i, table);
        }

        var topRight = Obj("TopRight", canvas);
        var parameters = topRight.AddComponent<GetParameterTopRight>();
        parameters.bet = Add<Text>("Bet", topRight.transform);
        parameters.level = Add<Text>("Level", topRight.transform);
        parameters.type = Add<Text>("Type", topRight.transform);

        // Lily: tap her for a chat line; while the video offer is up, tapping her closes it.
        var lilyObj = Obj("Lily", canvas);
        var lily = lilyObj.AddComponent<GuidePlay>();
        var guide = Btn("Guide", lilyObj.transform, lily, "NextState");
        guide.gameObject.AddComponent<Animation>();
        lily.objGuide = guide.gameObject;
        var chat = Btn("Chat", lilyObj.transform, lily, "TurnOffChat");
        chat.gameObject.AddComponent<Animator>().SetStateLength("Appear", 0.5f);
        lily.objChat = chat.gameObject;
        lily.objText = LabelOf(chat).gameObject;
        lily.listTouch = new GameObject[0];
        lily.listTexts = new string[0];

        // The double-win / waive-loss offer: a template under an inactive holder, filling for a while, then leaving.
        var templates = Obj("Templates", canvas);
        var offer = Btn("VideoPromote", templates.transform);
        var offerAnimator = offer.gameObject.AddComponent<Animator>();
        offerAnimator.SetStateLength("Filling", 5f);
        offerAnimator.AddBehaviour("Filling", new FillingVideoExitBehavior());
        offerAnimator.SetStateLength("DisAppear", 0.5f);
        offerAnimator.AddBehaviour("DisAppear", new DisAppearBehavior());
        offer.gameObject.AddComponent<FillVideoComponent>();
        templates.SetActive(false);

        var popup = BuildPopupThemXu(canvas);
        var voice = Obj("Voice", canvas).AddComponent<AudioSource>();

        // The play table, components in the order their Awake needs.
        var seatViews = canvasObj.AddComponent<PlayerAvatars>();
        seatViews.PlayerObjs = seats;
        seatViews.AvatarImages = avatars;
        seatViews.NameTexts = names;
        seatViews.XuTexts = chips;
        var manager = canvasObj.AddComponent<GameObjectManager>();
        var realPlay = canvasObj.AddComponent<RealPlay>();
        var promote = canvasObj.AddComponent<VideoPromoteManager>();
        promote.VideoPrefab = offer.gameObject;
        promote.CanvasObj = canvasObj;
        promote.TopRight = topRight;

        manager._boBaiMiddle = deck;
        manager._tempMatBai = dealing;
        manager._matBaiVoHinh = hidden;
        manager.Players = seats;
        manager._viTriDanh = hit;
        manager._viTriHa = laid;
        manager._viTriTien = money;
        manager._numberCardLeft = cardsLeft;
        manager._emotionImages = emotions;
        manager._voiceSources = voice;
        manager.VideoPromoteManager = promote;
        manager._popupThemXU = popup;

        var sort = Btn("ButtonXepBai", canvas, realPlay, "HanhDongXepBai");
        var play = Btn("ButtonDanh", canvas, realPlay, "NguoiChoiDanhBai");
        var pass = Btn("ButtonBoLuot", canvas, realPlay, "NguoiChoiChoQua");
        var again = Btn("ButtonChoiLai", canvas, realPlay, "ChoiLai");
        var end = Btn("ButtonKetThuc", canvas, realPlay, "KetThucTruyenThong");
        Wire(end, end.gameObject, "SetActive", false);
        var fast = Btn("ButtonTua", canvas, realPlay, "TuaTruyenThong");
        Wire(fast, end.gameObject, "SetActive", true);
        Wire(fast, fast.gameObject, "SetActive", false);
        // Auto-play as a toggle: the button turns it on and shows its Checkmark, which turns it off and hides itself.
        var auto = Btn("ButtonAuto", canvas, realPlay, "BatTatAuto", true);
        var autoOn = Btn("Checkmark", auto.transform, realPlay, "BatTatAuto", false);
        Wire(auto, autoOn.gameObject, "SetActive", true);
        Wire(autoOn, autoOn.gameObject, "SetActive", false);
        Btn("ButtonPause", canvas, realPlay, "PauseToggle");
        Btn("ButtonBack", canvas, realPlay, "BackScene");
        manager._buttonXepBai = sort.gameObject;
        manager._sortText = LabelOf(sort);
        manager._buttonDanh = play.gameObject;
        manager._danhText = LabelOf(play);
        manager._buttonChoQua = pass.gameObject;
        manager._choQuaText = LabelOf(pass);
        manager._buttonChoiLai = again.gameObject;
        manager._choiTiepText = LabelOf(again);
        manager._buttonKetThuc = end.gameObject;
        manager._endText = LabelOf(end);
        manager._buttonTua = fast.gameObject;
        manager._tuaText = LabelOf(fast);
        manager._autoHitText = LabelOf(auto);

        // What is hidden until the match shows it.
        var init = canvasObj.AddComponent<InitGameObject>();
        init.ListActiveObject = new[] { sort.gameObject, auto.gameObject };
        init.ListInactiveObject = new[] { play.gameObject, pass.gameObject, again.gameObject, end.gameObject, fast.gameObject,
            autoOn.gameObject, emotions[0].gameObject, emotions[1].gameObject, emotions[2].gameObject, emotions[3].gameObject };

        Obj("ContainFadeText", Obj("CanvasOverLay").AddComponent<Canvas>().transform);
        Obj("CanvasNoti").AddComponent<Canvas>();
    }

    // The top-up popup the play table opens when the chips do not cover the stake: balance and the video for chips.
    static GameObject BuildPopupThemXu(Transform canvas)
    {
        var popupObj = Obj("PopupThemXu", canvas);
        var popup = popupObj.AddComponent<PopupThemXu>();
        var top = popup.Top = Obj("Top", popupObj.transform);
        popup.TitleText = Add<Text>("Title", top.transform);
        popup.XuPlayer = Add<Text>("XuPlayer", top.transform);
        popup.ButtonNapCard = Obj("ButtonNapCard", top.transform);
        var main = popup.MainBody = Obj("MainBody", popupObj.transform);
        var dealer = Obj("Dealer", main.transform);
        popup.DealerLabelText = Add<Text>("Text", dealer.transform);
        popup.ChiaBaiXu = Add<Text>("Xu", dealer.transform);
        var video = Btn("ButtonVideo", main.transform);
        Wire(video, video.gameObject.AddComponent<VideoPlatform>(), "PlayVideoAd");
        popup.WatchVideoLabelText = LabelOf(video);
        popup.XemVideoXu = Add<Text>("Xu", video.transform);
        popup.PurchaseLabelText = Add<Text>("Text", Obj("Purchase", main.transform).transform);
        popup.NapCardBody = Obj("NapCardBody", popupObj.transform);
        popup.ChiaBai = Obj("ChiaBai", popupObj.transform);
        Btn("ButtonClose", popupObj.transform, popupObj, "SetActive", false);
        popupObj.SetActive(false);
        return popupObj;
    }
}
