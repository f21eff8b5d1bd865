/*
 * Plays rewarded video from two ad networks, Adcolony then Unity, which Awake creates, and picks
 * the first network with a loaded ad. PlayAdVideo records the purpose of the video. If no network
 * is ready and the purpose is MakeMoney, it opens a loading board, checks connectivity and runs
 * ReLoadAd, which polls for about 15 seconds and then retries playback. The _watchingVideo flag
 * blocks overlapping plays, and the callbacks wired in HandleResultCallBack clear it. StopPlay
 * sets forceStop to cancel the poll. A reward adds to the chip balance in ZPlayerPrefs.
 */
using Config;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdVideoManager : Singleton<AdVideoManager>
{
    Parameters _parameter = new Parameters();

    List<MyAd.MyAdNetwork> ListNetwork = new List<MyAd.MyAdNetwork>();

    public event EventHandler<EventArgs> OnAdRewarded = delegate { };
    public event EventHandler<EventArgs> OnAdFinished = delegate { };
    bool _watchingVideo = false;
    private bool forceStop;

    void Awake()
    {
        // It is called twice because each call adds the network for the current list count: a
        // count of 0 adds Adcolony and a count of 1 adds Unity.
        AddNetworkQueue();
        AddNetworkQueue();
    }

    public void AddNetwork(string nameNetwork)
    {
        MyAd.MyAdNetwork network = new MyAd.MyAdNetwork(nameNetwork);
        network.CreateAd();
        ListNetwork.Add(network);
        // Subscribes to the new network's callbacks at once, so the results of its first load are
        // handled.
        HandleResultCallBack(network);
    }
    public void AddNetworkQueue()
    {
        string nameNetwork = "Adcolony";
        switch (ListNetwork.Count)
        {
            case 0:
                nameNetwork = "Adcolony";
                break;
            case 1:
                nameNetwork = "Unity";
                break;
            default:
                // Once two networks exist, no further network is added.
                return;
        }
        AddNetwork(nameNetwork);
    }

    public bool IsReady()
    {
        bool isReady = false;
        foreach (var network in ListNetwork)
        {
            if (network.IsLoaded())
            {
               isReady = true;
            }
        }
        // This call also tops up the list if fewer than two networks exist, and with both present
        // it changes nothing.
        AddNetworkQueue();
        return isReady;
    }

    public void LoadAd()
    {
        foreach (var network in ListNetwork)
        {
            network.LoadAd(string.Empty);
        }
    }
    public void SwitchGame()
    {

    }

    TypePromoteVideo typeVideo = TypePromoteVideo.MakeMoney;
    public void PlayAdVideo(TypePromoteVideo type)
    {
        typeVideo = type;
        PlayIfAvailable();
    }
    void PlayIfAvailable()
    {
        // While a video is already playing, a second request is dropped rather than queued.
        if (_watchingVideo)
        {
            return;
        }
        if (IsReady())
        {
            foreach (var network in ListNetwork)
            {
                // List order sets priority, so Adcolony plays ahead of Unity when both are loaded.
                if (network.IsLoaded())
                {
                    network.PlayAd();
                    _watchingVideo = true;
                    forceStop = false;
                    return;
                }
            }
        }
        // Only MakeMoney requests wait for a reload; other types simply return when no ad is
        // ready.
        if(typeVideo != TypePromoteVideo.MakeMoney)
        {
            return;
        }
        // Closing the loading board calls StopPlay, which sets forceStop so the running ReLoadAd
        // ends without playing.
        NotiBoard.OpenLoading(TienLen.NgonNgu.NgonNguFactory.Instance.Loading, () =>
        {
            StopPlay();
        });
        CheckNetworkAvailble(() =>
        {
            StartCoroutine(ReLoadAd());
        },
        () =>
        {
            NotiBoard.OpenNoti(TienLen.NgonNgu.NgonNguFactory.Instance.MustHaveConnect, null);
        });
    }
    void CheckNetworkAvailble(Action success, Action failed)
    {
        StartCoroutine(Util.checkInternetConnection((isConnected) =>
        {
            if (isConnected)
            {
                success();
            }
            else
            {
                failed();
            }
        }));
    }
    IEnumerator ReLoadAd()
    {
        LoadAd();
        float timeWatch = timeInit; // 15 sec
        float timeWait = 0.5f;
        while (!IsReady() && !forceStop)
        {
            // Each pass subtracts the frame delta plus the 0.5 s wait, so the 15 s budget runs out
            // after about 30 passes.
            timeWatch -= Time.deltaTime + timeWait;
            if(timeWatch < 0)
            {
                NotiBoard.OpenNoti(TienLen.NgonNgu.NgonNguFactory.Instance.PleaseRetry, TienLen.NgonNgu.NgonNguFactory.Instance.Failed, null);
                yield break;
            }
            yield return new WaitForSeconds(timeWait);
        }
        NotiBoard.DestroyNoti();
        // Playback is retried through PlayAdVideo, which re-enters PlayIfAvailable and its ready
        // check; a cancel skips this step.
        if (!forceStop)
        {
            PlayAdVideo(typeVideo);
        }
        // Cleared so that a cancel does not carry over into the next reload.
        forceStop = false;
    }
    float timeInit = 15f;
    void HandleResultCallBack(MyAd.MyAdNetwork network)
    {
        network.OnAdRewarded += ((sender, args) =>
        {
            // The reward is credited only while a play started here is in progress, and resetting
            // the flag stops a repeated event from crediting twice.
            if (_watchingVideo)
            {
                OnRewardedHandle();
                OnAdRewarded(sender, args);
                OnAdFinished(sender, args);
                _watchingVideo = false;
            }
        });
        network.OnAdSkipping += ((sender, args) =>
        {
            NotiBoard.OpenNoti( TienLen.NgonNgu.NgonNguFactory.Instance.VideoSkiped, TienLen.NgonNgu.NgonNguFactory.Instance.Alert, null);
            OnAdFinished(sender, args);
            _watchingVideo = false;

        });
        network.OnAdLimited += ((sender, args) =>
        {
            NotiBoard.OpenNoti(TienLen.NgonNgu.NgonNguFactory.Instance.CantShowVideo, TienLen.NgonNgu.NgonNguFactory.Instance.Error, null);
            OnAdFinished(sender, args);
            _watchingVideo = false;
        });
        network.OnAdLoaded += ((sender, args) =>
        {
        });
        network.OnAdFailedToLoad += ((sender, args) =>
        {
            // A failed load ends the request for listeners but leaves _watchingVideo unchanged.
            OnAdFinished(sender, args);
        });
        network.OnAdOpening += ((sender, args) =>
        {
        });
        network.OnAdStarted += ((sender, args) =>
        {
        });
        network.OnAdClosed += ((sender, args) =>
        {
            OnAdFinished(sender, args);
            _watchingVideo = false;

        });
        network.OnAdLeavingApplication += ((sender, args) =>
        {
            OnAdFinished(sender, args);
            _watchingVideo = false;
        });
    }
    void OnRewardedHandle()
    {
        // Counts rewarded views under "timeWatchVideo", stored as a float that grows by 1 per
        // reward.
        ZPlayerPrefs.SetFloat("timeWatchVideo", ZPlayerPrefs.GetFloat("timeWatchVideo") + 1);
        ZPlayerPrefs.Save();
        switch (typeVideo)
        {
            case (TypePromoteVideo.MakeMoney):
                NotiBoard.OpenNoti(TienLen.NgonNgu.NgonNguFactory.Instance.Watched + 
                        "\n" +TienLen.NgonNgu.NgonNguFactory.Instance.WasRewarded + " " + _parameter.VideoSalary.ToString("N0", Const.CultureXu) + " " +
                        TienLen.NgonNgu.NgonNguFactory.Instance.Currency, () => { });
                LevelManager.XuLyLevelUp(null, () =>
                {
                    GameObject.Instantiate(Resources.Load("Particles/LevelUp"));
                }, null);
                // VideoSalary is cast to long before being added to the stored chip balance, so
                // any fractional part is dropped.
                ZPlayerPrefs.SetLong("chipPlayer", ZPlayerPrefs.GetLong("chipPlayer") + (long)_parameter.VideoSalary);
                ZPlayerPrefs.Save();
                GameObject popupThemXu = GameObject.Find("PopupThemXu");
                // The popup text is refreshed only when the popup exists and is active, so the new
                // balance shows at once.
                if(popupThemXu != null && popupThemXu.activeSelf)
                {
                    popupThemXu.GetComponent<PopupThemXu>().SetText();
                }
                break;
            // These types credit nothing here beyond the view count.
            case (TypePromoteVideo.DoubleBet):
                break;
            case (TypePromoteVideo.DoubleWin):
                break;
            case (TypePromoteVideo.DecreaseLose):
                break;
            default:
                break;
        }
    }
    public void StopPlay()
    {
        forceStop = true;
    }
}
