/*
 * After a match, rolls a chance to offer a clickable rewarded video that either doubles the win or
 * waives the loss, and applies the payout through RealPlay when the ad rewards the player.
 * ShowEndGamePromoteWin and ShowEndGamePromoteLose reset the reward flag, roll, and then call
 * ShowPromoteVideo. ShowPromoteVideo only spawns the offer when AdVideoManager reports an ad
 * ready; otherwise it requests a load and returns false. Most state is static: one offer object at
 * a time, isFillingVideo while the offer is live, and isRewarded and isDone for other code to
 * poll. The offer closes on click, through the guide's callback, or when an ad finishes while it
 * is still live.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoPromoteManager : MonoBehaviour
{
    public GameObject VideoPrefab;

    public GameObject CanvasObj;

    public GameObject TopRight;

    /// <summary>
    /// OnAdRewarded reads this field to pick the payout, so it must be set before the ad plays.
    /// </summary>
    public TypePromoteVideo typePromote;

    /// <summary>
    /// True from the moment an offer spawns until FillingDone; while true, OnAdFinished closes the
    /// offer.
    /// </summary>
    public static bool isFillingVideo;

    private static bool isRewarded;

    /// <summary>
    /// Holds at most one offer instance. ShowPromoteVideo destroys any earlier instance, and
    /// CallDisAppearAnimation clears the field once the exit animation starts.
    /// </summary>
    private static GameObject videoObjUnique;

    private static bool hadDoubleBet;

    private RealPlay _realPlay;

    public float speedShow = 0.2f;


    public int probalityBet = 80;

    /// <summary>
    /// Compared with a roll from 0 to 98. With 20, rolls 0 to 19 pass, which is 20 of the 99
    /// values.
    /// </summary>
    public int probalityDouble = 20;

    /// <summary>
    /// With 50, rolls 0 to 49 pass, which is 50 of the 99 values.
    /// </summary>
    public int probalityLose = 50;

    public static bool IsRewarded
    {
        get { return isRewarded; }
    }

    void Awake()
    {

        _realPlay = GetComponent<RealPlay>();
        // AdVideoManager.Instance must already exist when this Awake runs; OnDestroy removes both
        // handlers.
        AdVideoManager.Instance.OnAdRewarded += OnAdRewarded;
        AdVideoManager.Instance.OnAdFinished += OnAdFinished;
    }

    /// <summary>
    /// đóng vai trò thắng game hiện video nhân đôi
    /// </summary>
    public bool ShowEndGamePromoteWin()
    {

        isRewarded = false;
        // The integer overload of Random.Range excludes its maximum, so rand is between 0 and 98.
        int rand = Random.Range(0, 99);
        if (rand >= probalityDouble)
        {
            return false;
        }

        return ShowPromoteVideo(TypePromoteVideo.DoubleWin);
    }

    /// <summary>
    /// show video giảm thua
    /// </summary>
    public bool ShowEndGamePromoteLose()
    {
        isRewarded = false;
        int rand = Random.Range(0, 99);
        if (rand >= probalityLose)
        {
            return false;
        }

        return ShowPromoteVideo(TypePromoteVideo.DecreaseLose);
    }

    public void ShowVideo(TypePromoteVideo type)
    {
        AdVideoManager.Instance.PlayAdVideo(type);
    }

    /// <summary>
    /// Writes to the prefab itself rather than to a spawned copy, so the text must be set before
    /// Instantiate.
    /// </summary>
    void ChangeText(string text)
    {
        Text label = VideoPrefab.GetComponentInChildren<Text>();
        label.text = text;
    }


    bool ShowPromoteVideo(TypePromoteVideo type)
    {
        // When no ad is ready, a load is requested so that a later match may succeed, and no offer
        // is shown.
        if (AdVideoManager.Instance.IsReady())
        {
            FillVideoComponent._speedFill = speedShow;
            typePromote = type;
            switch (type)
            {
                case TypePromoteVideo.DoubleWin:
                    // The callback handed to the guide runs FillingDone, which closes the offer
                    // and the guide together.
                    GuidePlay.Instance.ShowGuide(TienLen.NgonNgu.NgonNguFactory.Instance.SkipLily, () =>
                    {
                        FillingDone();
                    });

                    ChangeText(TienLen.NgonNgu.NgonNguFactory.Instance.DoubleReward);
                    break;
                case TypePromoteVideo.DecreaseLose:
                    GuidePlay.Instance.ShowGuide(TienLen.NgonNgu.NgonNguFactory.Instance.SkipLily, () =>
                    {
                        FillingDone();
                    });

                    ChangeText(TienLen.NgonNgu.NgonNguFactory.Instance.Exempt);
                    break;
            }
            if (videoObjUnique != null)
            {
                Destroy(videoObjUnique);
            }
            videoObjUnique = Instantiate(VideoPrefab, Vector3.zero, Quaternion.identity, CanvasObj.transform);

            isFillingVideo = true;


            // On click, isDone stays false until OnAdFinished or OnAdRewarded sets it. The button
            // is disabled and the animator frozen so the ad cannot start twice. isFillingVideo
            // stays true here, so the later OnAdFinished still runs FillingDone and plays the
            // ding.
            videoObjUnique.GetComponent<Button>().onClick.AddListener(() =>
            {
                isDone = false;
                ShowVideo(type);
                videoObjUnique.GetComponent<Button>().enabled = false;
                videoObjUnique.GetComponent<Animator>().speed = 0;
                videoObjUnique.GetComponent<Button>().enabled = false;
                Manager.Audio.Instance.Stop();
                CallDisAppearAnimation();
            });

            // This looping sound runs while the offer is up and is stopped by the click handler.
            Manager.Audio.Instance.PlayAudioRepeat("TikTok");
            return true;


        }
        else
        {
            AdVideoManager.Instance.LoadAd();
            return false;
        }
    }


    void OnAdFinished(object sender, System.EventArgs args)
    {
        isDone = true;

        // An ad that finishes when no offer is live only marks isDone.
        if (!isFillingVideo)
        {
            return;
        }
        FillingDone();
    }

    void OnAdRewarded(object sender, System.EventArgs args)
    {
        // isRewarded is set for every type, including one for which no payout is applied here.
        // Only the clicked offer's ad (isDone still false) pays by typePromote; any other ad, such
        // as a make-money video after an offer, must not pay the offer's type again.
        if (isDone) typePromote = TypePromoteVideo.MakeMoney;
        switch (typePromote)
        {
            case TypePromoteVideo.DoubleBet:

                break;
            case TypePromoteVideo.DoubleWin:
                _realPlay.NhanDoiXu();
                break;
            case TypePromoteVideo.DecreaseLose:
                _realPlay.MienThuaXu();
                break;
        }
        isRewarded = true;
        isDone = true;

    }




    /// <summary>
    /// Clearing the field makes a second call only hide the guide, so FillingDone and the click
    /// handler can both call this.
    /// </summary>
    static void CallDisAppearAnimation()
    {
        if (videoObjUnique != null)
        {
            videoObjUnique.GetComponent<Animator>().speed = 1;
            videoObjUnique.GetComponent<Animator>().Play("DisAppear");
            videoObjUnique = null;
        }
        GuidePlay.Instance.DisAppearGuide();
    }

    public static void FillingDone()
    {

        isFillingVideo = false;
        CallDisAppearAnimation();
        Manager.Audio.Instance.PlayAudio("Ding");
    }

    void OnDestroy()
    {
        try
        {
            AdVideoManager.Instance.OnAdFinished -= OnAdFinished;
            AdVideoManager.Instance.OnAdRewarded -= OnAdRewarded;
        }
        catch (System.Exception)
        {
        }
    }
    /// <summary>
    /// Other code can poll this to tell whether the offer has closed.
    /// </summary>
    public static bool isFillingDone { get { return !isFillingVideo; } }

    public static bool isDone = true;
}
