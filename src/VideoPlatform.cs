/*
 * Button hook that plays an ad video tagged with the MakeMoney type.
 */
using UnityEngine;

public class VideoPlatform : MonoBehaviour
{
    public void PlayVideoAd()
    {
        AdVideoManager.Instance.PlayAdVideo(TypePromoteVideo.MakeMoney);
    }
}
