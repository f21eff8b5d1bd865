/*
 * Defines the contract for an ad network: events for each stage of an ad's life, plus calls to
 * create, load, check readiness and play an ad.
 */
using System;

namespace MyAd
{
    /// <summary>
    /// Inheriting both narrower interfaces means every IAdNetwork also provides
    /// CreateInterstitialAd, CreateRewardAd and OnAdRewarded.
    /// </summary>
    internal interface IAdNetwork : IInterstitialAdNetwork, IRewardAdNetwork
    {
        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<EventArgs> OnAdFailedToLoad;
        event EventHandler<EventArgs> OnAdOpening;
        event EventHandler<EventArgs> OnAdStarted;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<EventArgs> OnAdLeavingApplication;
        event EventHandler<EventArgs> OnAdSkipping;
        event EventHandler<EventArgs> OnAdLimited;

        void CreateAd();
        void LoadAd(string adUnitId = "");
        bool IsLoaded();
        bool IsInit();
        void PlayAd();
    }

    internal interface IInterstitialAdNetwork
    {
        void CreateInterstitialAd();
    }

    internal interface IRewardAdNetwork
    {
        event EventHandler<EventArgs> OnAdRewarded;
        void CreateRewardAd();
    }
}
