/*
 * Wraps the AdColony SDK behind the shared ad network interfaces, with zone index 0 used for
 * interstitials and index 1 for rewarded ads. CreateAd configures the SDK and subscribes to its
 * callbacks, so it must run before any other member. When configuration completes, isInit is set
 * and both zones are requested. The Ads dictionary maps each zone id to its ready ad, with null
 * meaning none is ready. The callbacks keep it current, and IsLoaded and PlayAd both scan it for
 * the first non-null entry.
 */
using AdColony;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyAd
{
    class AdcolonyAdapter : IAdNetwork, IInterstitialAdNetwork, IRewardAdNetwork
    {
        bool isInit = false;
        /// <summary>
        /// Zone ids passed to Configure. Config rebuilds this array on each call, so this initial
        /// value is replaced once CreateAd runs.
        /// </summary>
        string[] zoneIds = { "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID", "YOUR_ADCOLONY_REWARD_ZONE_ID" };

        string appId = "YOUR_ADCOLONY_APP_ID";
        /// <summary>
        /// An entry exists only after a zone has been requested, so lookups must check ContainsKey
        /// before reading.
        /// </summary>
        Dictionary<string, InterstitialAd> Ads = new Dictionary<string, InterstitialAd>();

        public event EventHandler<EventArgs> OnAdClosed = delegate { };
        public event EventHandler<EventArgs> OnAdFailedToLoad = delegate { };
        public event EventHandler<EventArgs> OnAdLeavingApplication = delegate { };
        public event EventHandler<EventArgs> OnAdLoaded = delegate { };
        public event EventHandler<EventArgs> OnAdOpening = delegate { };
        public event EventHandler<EventArgs> OnAdRewarded = delegate { };
        public event EventHandler<EventArgs> OnAdStarted = delegate { };
        public event EventHandler<EventArgs> OnAdSkipping = delegate { };
        public event EventHandler<EventArgs> OnAdLimited = delegate { };

        /// <summary>
        /// Handlers attach to static SDK events, so each call of CreateAd adds another full set of
        /// handlers.
        /// </summary>
        public void CreateAd()
        {
            this.Config();
            this.RegisterForAdsCallbacks();
        }

        void Config()
        {
            // The array is rebuilt here so a retried Config starts again from the release zones
            // and does not reuse an earlier test swap.
            zoneIds = new string[] { "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID", "YOUR_ADCOLONY_REWARD_ZONE_ID" };

            // In a debug build only the interstitial zone is swapped for the test zone. The
            // rewarded zone stays the same.
            if (Debug.isDebugBuild)
            {
                zoneIds[0] = "YOUR_ADCOLONY_TEST_ZONE_ID";
            }
            this.appId = "YOUR_ADCOLONY_APP_ID";
            AppOptions appOptions = new AppOptions();
            appOptions.UserId = DeviceUniqueIdentifier.Id;
            appOptions.AdOrientation = AdOrientationType.AdColonyOrientationLandscape;
            AdColony.Ads.Configure(this.appId, appOptions, zoneIds);
        }

        void RegisterForAdsCallbacks()
        {
            AdColony.Ads.OnRequestInterstitial += (InterstitialAd ad) =>
            {
                Ads[ad.ZoneId] = ad;
            };
            // Requests a replacement and empties the slot, so IsLoaded stays false until
            // OnRequestInterstitial fills the slot again.
            AdColony.Ads.OnExpiring += (InterstitialAd ad) =>
            {
                AdColony.Ads.RequestInterstitialAd(ad.ZoneId, null);
                Ads[ad.ZoneId] = null;
            };

            AdColony.Ads.OnRewardGranted += (zoneId, success, name, amount) =>
            {
                if (success) OnAdRewarded(this, EventArgs.Empty); else OnAdSkipping(this, EventArgs.Empty);
            };

            // An opened ad cannot be shown twice, so its slot is emptied at once.
            AdColony.Ads.OnOpened += (ad) =>
            {
                Ads[ad.ZoneId] = null;
                this.OnAdStarted(this, EventArgs.Empty);
            };
            // After the slot is emptied, LoadAd re-requests every zone that has no ready ad.
            AdColony.Ads.OnClosed += (ad) =>
            {
                Ads[ad.ZoneId] = null;
                this.LoadAd();
                if (ad.ZoneId == zoneIds[0])
                {
                    OnAdRewarded(this, EventArgs.Empty);
                }

                this.OnAdClosed(this, EventArgs.Empty);
            };
            AdColony.Ads.OnRequestInterstitialFailedWithZone += (ad) =>
            {
                Ads[ad] = null;
            };

            AdColony.Ads.OnConfigurationCompleted += (obj) =>
            {
                // With a null or empty zone list, Config runs again, so configuration is retried
                // until a non-empty list arrives.
                if (obj == null || obj.Count <= 0) this.Config();
                else
                {
                    isInit = true;
                    LoadAd();
                }
            };
        }


        public void CreateInterstitialAd()
        {
            AdColony.Ads.RequestInterstitialAd(zoneIds[0], null);
        }

        public void CreateRewardAd()
        {
            AdOptions adOptions = new AdOptions()
            {
                ShowPrePopup = false,
                ShowPostPopup = false,
            };
            AdColony.Ads.RequestInterstitialAd(zoneIds[1], adOptions);
        }

        public bool IsLoaded()
        {
            foreach (KeyValuePair<string, InterstitialAd> kvp in Ads)
            {
                if (kvp.Value != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsInit()
        {
            return isInit;
        }

        /// <summary>
        /// An empty adUnitId reloads only the empty zones, for example the rewarded zone alone when
        /// the interstitial is still ready. Any other value requests that zone directly.
        /// </summary>
        public void LoadAd(string adUnitId = "")
        {
            if (adUnitId != string.Empty)
                AdColony.Ads.RequestInterstitialAd(adUnitId, null);
            else
            {
                if ((!Ads.ContainsKey(zoneIds[1])) || Ads[zoneIds[1]] == null) CreateRewardAd();
                if ((!Ads.ContainsKey(zoneIds[0])) || Ads[zoneIds[0]] == null) CreateInterstitialAd();
            }
        }

        /// <summary>
        /// Dictionary enumeration order is not guaranteed, so either zone may be shown. If no ad is
        /// ready, nothing happens.
        /// </summary>
        public void PlayAd()
        {
            foreach (KeyValuePair<string, InterstitialAd> kvp in Ads)
            {
                if (kvp.Value != null)
                {
                    AdColony.Ads.ShowAd(kvp.Value);
                    break;
                }
            }
        }
    }
}
