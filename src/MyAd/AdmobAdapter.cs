/*
 * Adapts a shared AdMobManager singleton to the same ad interfaces, handling interstitials only.
 * CreateAd fetches the singleton and re-raises its events with this adapter as the sender. Every
 * other member that touches _admobManager needs CreateAd to have run first, or it throws
 * NullReferenceException. Loading, readiness and showing all go to the manager's interstitial
 * methods.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

namespace MyAd
{
    class AdmobAdapter : IAdNetwork, IInterstitialAdNetwork, IRewardAdNetwork
    {
        AdMobManager _admobManager;
        bool _isInit;

        public event EventHandler<EventArgs> OnAdClosed = delegate { };
        public event EventHandler<EventArgs> OnAdFailedToLoad = delegate { };
        public event EventHandler<EventArgs> OnAdLeavingApplication = delegate { };
        public event EventHandler<EventArgs> OnAdLoaded = delegate { };
        public event EventHandler<EventArgs> OnAdOpening = delegate { };
        public event EventHandler<EventArgs> OnAdRewarded = delegate { };
        public event EventHandler<EventArgs> OnAdStarted = delegate { };
        public event EventHandler<EventArgs> OnAdSkipping = delegate { };
        public event EventHandler<EventArgs> OnAdLimited = delegate { };

        public void CreateAd()
        {
            _admobManager = Singleton<AdMobManager>.Instance;

            _admobManager.OnAdLoaded += (object sender, EventArgs e) =>
        {
            OnAdLoaded(this, EventArgs.Empty);
        };
            _admobManager.OnAdOpening += (object sender, EventArgs e) =>
            {
                this.OnAdOpening(this, EventArgs.Empty);
            };
            _admobManager.OnAdFailedToLoad += (object sender, EventArgs e) =>
            {
                this.OnAdFailedToLoad(this, EventArgs.Empty);
            };

            // A close raises OnAdRewarded first and then OnAdClosed, so listeners see the reward
            // before the close.
            _admobManager.OnAdClosed += (object sender, EventArgs e) =>
            {
                this.OnAdRewarded(this, EventArgs.Empty);
                this.OnAdClosed(this, EventArgs.Empty);
            };
            _admobManager.OnAdLeavingApplication += (object sender, EventArgs e) =>
            {
                this.OnAdLeavingApplication(this, EventArgs.Empty);
            };
        }

        public void CreateInterstitialAd()
        {
        }

        public void CreateRewardAd()
        {
        }

        public bool IsLoaded()
        {
            return _admobManager.IsLoadInterstitial();
        }

        /// <summary>
        /// This uses the same interstitial-loaded check as IsLoaded, so it reports false until an
        /// interstitial has loaded.
        /// </summary>
        public bool IsInit()
        {
            return _admobManager.IsLoadInterstitial();
        }

        /// <summary>
        /// The adUnitId parameter is ignored. The manager loads its own interstitial.
        /// </summary>
        public void LoadAd(string adUnitId = "")
        {
            _admobManager.LoadInterstitial();
        }

        public void SwitchGame()
        {
        }

        public void PlayAd()
        {
            _admobManager.ShowInterstitial();
        }
    }
}
