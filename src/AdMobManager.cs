/*
 * Wraps Google Mobile Ads as a persistent singleton that holds one bottom smart banner and one
 * interstitial. Awake creates both ads and starts loading them, and hides the banner at once, so
 * later show calls only reveal what was already requested. The show, hide and query methods also
 * create an ad on demand while its field is still null. Both show methods do nothing while the
 * long stored under "soTienNapCard" is above zero.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;


public class AdMobManager : Singleton<AdMobManager>
{
    BannerView bannerView;
    InterstitialAd interstitial;
    public event EventHandler<EventArgs> OnAdClosed = delegate { };

    public event EventHandler<EventArgs> OnAdFailedToLoad = delegate { };

    public event EventHandler<EventArgs> OnAdLeavingApplication = delegate { };

    public event EventHandler<EventArgs> OnAdLoaded = delegate { };

    public event EventHandler<EventArgs> OnAdOpening = delegate { };

    void Awake()
    {
        // Keeps this object, and the ads it holds, alive across scene changes.
        DontDestroyOnLoad(this);
        InitAdmob();
    }

    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_AD_UNIT_ID";
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(false).Build();
        bannerView.LoadAd(request);
        // The banner is hidden right after its load request, so it appears only when ShowBanner is
        // called.
        bannerView.Hide();
    }

    private void RequestInterstitial()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_AD_UNIT_ID";
        
        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build(); 

        interstitial.LoadAd(request);
    }

    public void LoadInterstitial()
    {
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void ShowBanner()
    {
        if (ZPlayerPrefs.GetLong("soTienNapCard") > 0)
        {
            return;
        }
        if (bannerView == null)
        {
            RequestBanner();
        }

        bannerView.Show();
    }

    public void ShowInterstitial()
    {
        if (ZPlayerPrefs.GetLong("soTienNapCard") > 0)
        {
            return;
        }
        if (interstitial == null)
        {
            RequestInterstitial();
        }

        // If the ad has not finished loading, the show is skipped rather than queued, so callers
        // can poll IsLoadInterstitial first.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public void HideBanner()
    {
        // Creating the banner here means hiding it before any show still starts a load request.
        if (bannerView == null)
        {
            RequestBanner();
        }
        bannerView.Hide();
    }

    public bool IsLoadInterstitial()
    {
        if (interstitial == null)
        {
            RequestInterstitial();
        }
        return interstitial.IsLoaded();
    }

    public bool IsInit()
    {
        // This is true only after both ads exist, and InitAdmob uses it to avoid requesting them
        // twice.
        return interstitial != null && bannerView != null;
    }

    public void InitAdmob()
    {
        if (IsInit())
        {
            return;
        }
        RequestBanner();
        RequestInterstitial();
    }
}
