/*
 * Popup for earning chips. On every enable it refreshes its labels from Parameters, the saved
 * balance and the current language. It then resets to the main body, with the card-purchase
 * button, the purchase body and the dealer panel hidden. It shows an AdMob banner, which is hidden
 * again when the popup is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Config;
using TienLen.NgonNgu;

public class PopupThemXu : MonoBehaviour
{
    public Text TitleText;
    public Text XuPlayer;
    public Text ChiaBaiXu;
    public Text XemVideoXu;
    public Text GiftXu;
    public Text DealerLabelText;
    public Text WatchVideoLabelText;
    public Text PurchaseLabelText;
    public GameObject ButtonNapCard;
    public GameObject NapCardBody;
    public GameObject MainBody;
    public GameObject Top;
    public GameObject ChiaBai;
    private Parameters _parameter = new Parameters();

    public void OnEnable()
    {
        SetText();
        ButtonNapCard.SetActive(false);
        NapCardBody.SetActive(false);
        ChiaBai.SetActive(false);
        MainBody.SetActive(true);
        Top.SetActive(true);
        ShowAdmobBanner();

    }

    public void SetText()
    {
        // The plus sign marks an amount earned, and N0 with Const.CultureXu adds thousands
        // separators.
        ChiaBaiXu.text = "+" + _parameter.DealerSalary.ToString("N0", Const.CultureXu);
        XemVideoXu.text = "+" + _parameter.VideoSalary.ToString("N0", Const.CultureXu);
        // The balance is read once per SetText call, so it shows the value from when the popup
        // opened.
        XuPlayer.text = ZPlayerPrefs.GetLong("chipPlayer").ToString("N0", Const.CultureXu);

        DealerLabelText.text = NgonNguFactory.Instance.Dealer;
        WatchVideoLabelText.text = NgonNguFactory.Instance.WatchVideo;
        PurchaseLabelText.text = NgonNguFactory.Instance.Purchase;
        TitleText.text = NgonNguFactory.Instance.MakeMoney.ToUpper();
    }


    public void OnDisable()
    {
        DisableAdmobBanner();
    }

    public void ShowAdmobBanner()
    {
        // The banner calls are skipped when no AdMobManager instance exists.
        if (AdMobManager.Instance != null)
        {
            AdMobManager.Instance.ShowBanner();
        }
    }

    public void DisableAdmobBanner()
    {
        if (AdMobManager.Instance != null)
        {
            AdMobManager.Instance.HideBanner();
        }
    }
}
