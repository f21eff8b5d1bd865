/*
 * Adapts Unity Ads to the ad-network interfaces. CreateAd, which the interstitial and reward
 * variants also call, registers two placement ids and initializes the SDK. IsLoaded and
 * ShowRewardedAd scan those placements in list order and use the first one that is ready.
 * HandleShowResult turns the show outcome into the adapter's events, and LoadAdCoroutine polls
 * IsLoaded to raise OnAdLoaded or OnAdFailedToLoad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;


namespace MyAd
{
    internal class UnityAdAdapter : MonoBehaviour, IAdNetwork, IInterstitialAdNetwork, IRewardAdNetwork
    {
        private static string gameId = "UNITY_ADS_GAME_ID_PLACEHOLDER";
        private static float timeInit = 10f;
        //// Event
        public event EventHandler<EventArgs> OnAdClosed = delegate { };
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event EventHandler<EventArgs> OnAdFailedToLoad = delegate { };
        public event EventHandler<EventArgs> OnAdLeavingApplication = delegate { };
        public event EventHandler<EventArgs> OnAdLoaded = delegate { };
        public event EventHandler<EventArgs> OnAdOpening = delegate { };
        public event EventHandler<EventArgs> OnAdRewarded = delegate { };
        public event EventHandler<EventArgs> OnAdStarted = delegate { };
        public event EventHandler<EventArgs> OnAdSkipping = delegate { };
        public event EventHandler<EventArgs> OnAdLimited = delegate { };
        private enum GameId
        {
            TienLenOffline,
            tienlenofflinenew,
        }
        /// <summary>
        /// Order sets priority: the first ready placement wins in both IsLoaded and ShowRewardedAd.
        /// </summary>
        private List<string> listZoneId = new List<string>();

        #region Interface Ad
        /// <summary>
        /// Each call appends both ids again, so repeated calls duplicate entries; the scans still
        /// stop at the first ready one.
        /// </summary>
        public void CreateAd()
        {
            listZoneId.Add("rewardedVideo");
            listZoneId.Add("video");
            LoadAd();
        }

        public void CreateInterstitialAd() { CreateAd(); }

        public void CreateRewardAd() { CreateAd(); }

        /// <summary>
        /// Becomes true the first time IsLoaded finds a ready placement.
        /// </summary>
        private bool isInit = false;
        public bool IsLoaded()
        {
            bool isLoad = false;
            foreach (var key in listZoneId)
            {
                bool isReady = Advertisement.IsReady(key);
                if (isReady)
                {
                    isInit = true;
                    isLoad = true;
                    break;
                }
            }
            return isLoad;
        }

        public bool IsInit() { return isInit; }

        /// <summary>
        /// adUnitId is ignored; loading only initializes the SDK, and readiness is learned later
        /// through IsLoaded.
        /// </summary>
        public void LoadAd(string adUnitId = "")
        {
            Init();
        }

        public void PlayAd()
        {
            ShowRewardedAd();
        }
        #endregion

        public void Init()
        {
            gameId = "UNITY_ADS_INIT_GAME_ID_PLACEHOLDER";
            // The second argument turns test mode off.
            Advertisement.Initialize(gameId, false);
        }

        /// <summary>
        /// If no placement is ready, nothing is shown and no callback or event fires.
        /// </summary>
        public void ShowRewardedAd()
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            foreach (var key in listZoneId)
            {
                if (Advertisement.IsReady(key))
                {
                    Advertisement.Show(key, options);
                    break;
                }
            }
        }
        private IEnumerator LoadAdCoroutine()
        {
            float timeWatch = timeInit;
            float timeWait = 0.5f;
            while (!IsLoaded())
            {
                // Each poll spends the frame delta plus the half-second wait. With a delta of 0.02
                // that is 0.52 per poll, so the 10-second budget runs out on the 20th failed
                // check.
                timeWatch -= (Time.deltaTime + timeWait);
                if (timeWatch < 0)
                {
                    OnAdFailedToLoad(this, EventArgs.Empty);
                    yield break;
                }
                yield return new WaitForSeconds(timeWait);
            }
            OnAdLoaded(this, EventArgs.Empty);
        }
        private void HandleShowResult(ShowResult result)
        {
            // Only a finished view raises OnAdRewarded; a failed show is reported as OnAdLimited,
            // not OnAdFailedToLoad.
            switch (result)
            {
                case ShowResult.Finished:
                    OnAdRewarded(this, EventArgs.Empty);
                    break;
                case ShowResult.Skipped:
                    OnAdSkipping(this, EventArgs.Empty);
                    break;
                case ShowResult.Failed:
                    OnAdLimited(this, EventArgs.Empty);
                    break;
            }
        }
    }
}
