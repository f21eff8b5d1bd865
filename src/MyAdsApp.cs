using UnityEngine;
using UnityEngine.UI;
using TienLen.NgonNgu;

public class MyAdsApp : MonoBehaviour
{
    GameObject[] ListApp;
    Text TienLenText;
    Text PhomText;
    Text MauBinhText;
    Text KlondikeText;

    void SetText()
    {
        // Each label takes its game name from the current language strings.
        TienLenText.text = NgonNguFactory.Instance.TienLenName;
        PhomText.text = NgonNguFactory.Instance.PhomName;
        MauBinhText.text = NgonNguFactory.Instance.BinhName;
        KlondikeText.text = NgonNguFactory.Instance.Klondike;
    }

    public void OpenStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    public void OpenApp(string name)
    {
        // Keys are matched exactly and case-sensitively, and an unknown key opens nothing. big2
        // has a page here but no name label in SetText.
        switch (name)
        {
            case "tienlen":
                Application.OpenURL("market://details?id=com.solrodor.tienlenoffline");
                break;
            case "phom":
                Application.OpenURL("market://details?id=tala.danh.bai.phom.offline");
                break;
            case "binh":
                Application.OpenURL("market://details?id=danh.bai.mau.binh.offline");
                break;
            case "klondike":
                Application.OpenURL("market://details?id=classic.klondike.solitaire.card.games.free");
                break;
            case "big2":
                Application.OpenURL("market://details?id=big.two.dai.di.poker.offline");
                break;
        }
    }
}
