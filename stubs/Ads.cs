// Stand-in for the ad plug-ins (Google Mobile Ads, AdColony, Unity Ads): no ad network is reached. Ads load at once;
// a shown ad prints an "[ad] ..." line and ends, after the current game code, with the result Engine.AdResult names
// (finished by default, skipped or failed), raising the callbacks the real plug-in raises for that result. AdColony
// gets no fill under "failed" (so Unity Ads shows and fails); under "none" no network has an ad (as offline).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

static class AdHost
{
    internal static string Result
    {
        get
        {
            string r = (Engine.AdResult ?? "").Trim().ToLowerInvariant();
            return r == "skipped" || r == "failed" || r == "none" ? r : "finished";
        }
    }

    // The plug-ins call back later, on the main thread: here after the current game code, on the engine's scheduler.
    internal static void Later(Action a)
    {
        Task.Factory.StartNew(a, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class BannerView
    {
        bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { }

        public void Show()
        {
            if (!shown)
                Engine.Print("[ad] banner shown");
            shown = true;
        }

        public void Hide()
        {
            if (shown)
                Engine.Print("[ad] banner hidden");
            shown = false;
        }
    }

    // No callback of the interstitial is listened to by the game; showing it only prints its result.
    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Engine.Print("[ad] interstitial: " + AdHost.Result);
        }
    }
}

namespace AdColony
{
    public enum AdOrientationType { AdColonyOrientationLandscape }

    public class AppOptions
    {
        public string UserId;
        public AdOrientationType AdOrientation;
    }

    public class AdOptions
    {
        public bool ShowPrePopup;
        public bool ShowPostPopup;
    }

    public class Zone { }

    public class InterstitialAd
    {
        public string ZoneId { get; internal set; }
    }

    // Every zone counts as a rewarded one: a finished ad grants its reward before it closes. A skipped ad closes
    // without reward; an ad that fails to play closes without opening.
    public static class Ads
    {
        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<string> OnRequestInterstitialFailedWithZone;
        public static event Action<InterstitialAd> OnOpened;
        public static event Action<InterstitialAd> OnClosed;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<string, bool, string, int> OnRewardGranted;

        static string folder;
        static Ads() { Engine.Resetting += () => folder = null; }

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            // A new data folder is a new run of the game (a test): the handlers of the last one go.
            if (folder != Engine.DataFolder)
            {
                OnConfigurationCompleted = null; OnRequestInterstitial = null; OnRequestInterstitialFailedWithZone = null;
                OnOpened = null; OnClosed = null; OnExpiring = null; OnRewardGranted = null;
                folder = Engine.DataFolder;
            }
            var zones = zoneIds.Select(z => new Zone()).ToList();
            AdHost.Later(() => OnConfigurationCompleted?.Invoke(zones));
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            if (AdHost.Result == "failed" || AdHost.Result == "none")
                AdHost.Later(() => OnRequestInterstitialFailedWithZone?.Invoke(zoneId));
            else
                AdHost.Later(() => OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId }));
        }

        public static void ShowAd(InterstitialAd ad)
        {
            string result = AdHost.Result;
            Engine.Print("[ad] AdColony video: " + result);
            AdHost.Later(() => {
                OnOpened?.Invoke(ad);
                OnRewardGranted?.Invoke(ad.ZoneId, result == "finished", "", 1);
                OnClosed?.Invoke(ad);
            });
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode) { initialized = true; }

        public static bool IsReady(string placementId) { return initialized && AdHost.Result != "none"; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            string result = AdHost.Result;
            Engine.Print("[ad] Unity Ads video: " + result);
            var r = result == "finished" ? ShowResult.Finished : result == "skipped" ? ShowResult.Skipped : ShowResult.Failed;
            AdHost.Later(() => showOptions?.resultCallback?.Invoke(r));
        }
    }
}
