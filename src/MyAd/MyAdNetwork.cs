/*
 * Wraps one concrete ad adapter, picked by a name string, behind the ad network interfaces. The
 * constructor picks the adapter and then subscribes to its events. After that, each public method
 * forwards straight to that adapter. Each adapter event is raised again from the matching event
 * here, so callers subscribe only to this class.
 */
using System;
using UnityEngine;

namespace MyAd
{
    public class MyAdNetwork : IAdNetwork , IInterstitialAdNetwork , IRewardAdNetwork
    {
        private string Type = "Adcolony";
        /// <summary>
        /// The adapter that every call is forwarded to. The constructor's fallback means it is
        /// never null once construction finishes.
        /// </summary>
        private IAdNetwork network;
        
        /// <summary>
        /// The empty default delegate lets these events be raised with no null check, even when
        /// nobody has subscribed.
        /// </summary>
        public event EventHandler<EventArgs> OnAdClosed = delegate { };
        public event EventHandler<EventArgs> OnAdFailedToLoad = delegate { };
        public event EventHandler<EventArgs> OnAdLeavingApplication = delegate { };
        public event EventHandler<EventArgs> OnAdLoaded = delegate { };
        public event EventHandler<EventArgs> OnAdOpening = delegate { };
        public event EventHandler<EventArgs> OnAdRewarded = delegate { };
        public event EventHandler<EventArgs> OnAdStarted = delegate { };
        public event EventHandler<EventArgs> OnAdSkipping = delegate { };
        public event EventHandler<EventArgs> OnAdLimited = delegate { };

        public MyAdNetwork(string typeNetwork)
        {
            // Only the exact strings "Unity" and "Adcolony" match here. Any other value, including
            // null, leaves network null and falls through to the AdColony fallback below.
            switch (typeNetwork)
            {
                case "Unity":
                    network = new UnityAdAdapter();
                break;
                
                case "Adcolony":
                    network = new AdcolonyAdapter();
                break;
            }

            if (network == null) // just in case
            {
                network = new AdcolonyAdapter();
                AddHandle();
            }
            else
            {
                AddHandle();
            }

            Type = typeNetwork;
        }        

        public void CreateAd()
        {
           
            network.CreateAd();

        }

        public void CreateInterstitialAd()
        {
              network.CreateInterstitialAd(); 
        }

        public void CreateRewardAd()
        {
              network.CreateRewardAd(); 
        }

        public bool IsLoaded()
        {

            return network.IsLoaded();
            
        }

        public void LoadAd(string adUnitId = "")
        {
             
            // The empty default is passed on unchanged, so the adapter decides what an empty id
            // means.
            network.LoadAd(adUnitId);     
         
        }

        public void PlayAd()
        {
          
             network.PlayAd();
            
        }





        /// <summary>
        /// Each lambda reads this class's event when it fires, so handlers added after construction
        /// still receive it. The sender passed on is the adapter, not this wrapper.
        /// </summary>
        void AddHandle()
        {
           
            network.OnAdLoaded += (sender, args) => OnAdLoaded(sender, args); // on ad loaded
            network.OnAdFailedToLoad += (sender, args) => OnAdFailedToLoad(sender, args); // on ad fail 
            network.OnAdOpening += (sender, args) => OnAdOpening(sender, args); // on ad opening
            network.OnAdStarted += (sender, args) => OnAdStarted(sender, args); // on ad started playing
            network.OnAdRewarded += (sender, args) => OnAdRewarded(sender, args); // on ad successfully watched add
            network.OnAdClosed += (sender, args) => OnAdClosed(sender, args); // on ad closed
            network.OnAdLeavingApplication += (sender, args) => OnAdLeavingApplication(sender, args); // on player left game
            network.OnAdSkipping += (sender, args) => OnAdSkipping(sender, args); // on ad skipped
            network.OnAdLimited += (sender, args) => OnAdLimited(sender, args); // on ad limited

        }

        public bool IsInit()
        {
            return network.IsInit();
        }
    }
}
