/*
 * Main menu. On wake it resets audio and starts a looping background track chosen by the time of
 * day. On each enable it refreshes the localized labels.
 */
using System;
using Assets.Script.Audio;
using Manager;
using TienLen.NgonNgu;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MenuStart : MonoBehaviour
{
  private AudioSource AudioBackground;
  public Text TitleBarText;
  public Text MakeMoneyIconText;
  public Text LeaderboardIconText;
  public Text SettingIconText;
  public Text AchievementText;

  void Awake()
  {
    Singleton<Manager.Audio>.Instance.ResetSound();
    PlayBackgroundMusic();
  }

  void OnEnable()
  {
    TitleBarText.text = NgonNguFactory.Instance.ClubPoker;
    MakeMoneyIconText.text = NgonNguFactory.Instance.MakeMoney;
    LeaderboardIconText.text = NgonNguFactory.Instance.Leaderboard;
    SettingIconText.text = NgonNguFactory.Instance.Setting;
    AchievementText.text = NgonNguFactory.Instance.ThanhTich;
  }

  void PlayBackgroundMusic()
  {
    // This uses whichever AudioSource FindObjectOfType returns, so the scene is expected to
    // contain one.
    AudioBackground = FindObjectOfType<AudioSource>();
    string timeOfDay;
    var hour = DateTime.Now.Hour;
    // Hours 0–11 give morning, 12–16 afternoon and 17–23 night. For example, 16:59 is afternoon
    // and 17:00 is night.
    if (hour < 12)
    {
      timeOfDay = "morning";
    }
    else if (hour < 17)
    {
      timeOfDay = "afternoon";
    }
    else
    {
      timeOfDay = "night";
    }

    var music = Background.GetBackground();

    // The background object maps the time-of-day key to a Resources path.
    AudioBackground.clip = Resources.Load<AudioClip>(music.GetBackgroundAudioUrl(timeOfDay));
    AudioBackground.loop = true;
    AudioBackground.Play();
  }
}
