/*
 * Builds the medal shelf when the object wakes. KiemTraHuanChuong collects medals from the stored
 * chip balance and the two stored time values, plus any medal already flagged 1 in prefs.
 * TraoHuanChuong walks that list in order. For each medal not yet flagged, it shows a
 * congratulation notice and waits for it to close before creating the icon. SetClickMedals then
 * attaches an info notice to each icon's button. The panel stays hidden until every icon exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TienLen.NgonNgu;
using UnityEngine;
using UnityEngine.UI;

public class HuanChuong : MonoBehaviour
{
  public GameObject MedalContent;
  private bool initAction;

  private List<MedalType> _listHuanChuong = new List<MedalType>();
  private Dictionary<GameObject, MedalType> _listMedalObject = new Dictionary<GameObject, MedalType>();

  void Awake()
  {
    // This must run before the prefs reads below so that ZPlayerPrefs is initialized for the
    // device.
    DeviceUniqueIdentifier.PrefsInit();
    KiemTraHuanChuong();
    StartCoroutine(TraoHuanChuong());
  }

  IEnumerator TraoHuanChuong()
  {
    MedalContent.SetActive(false);
    for (int i = 0; i < _listHuanChuong.Count; i++)
    {
      var medal = _listHuanChuong[i];
      // A flag other than 1 marks an unannounced medal. The notice callback sets it to 1, so each
      // medal is announced only once.
      var isNew = ZPlayerPrefs.GetInt(medal.ToString()) == 0;

      if (isNew)
      {
        NotiBoard.OpenNoti($"{ZPlayerPrefs.GetString("playerName")} {NgonNguFactory.Instance.ReceivedMedal} \n<b>{MedalTypeName(medal)}</b>\n {NgonNguFactory.Instance.ReceivedMedalReason} {MedalTypeRequirement(medal)}", NgonNguFactory.Instance.Congratulation, () =>
        {
          isNew = false;
          ZPlayerPrefs.SetInt(medal.ToString(), 1);
          ZPlayerPrefs.Save();
        });
      }

      // For announced medals this passes at once. For new ones the coroutine pauses until the
      // notice callback clears isNew, so notices appear one at a time.
      yield return new WaitUntil(() => !isNew);
      var prefab = Resources.Load<GameObject>("Prefab/Medal");
      var medalObj = Instantiate(prefab);
      medalObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Medals/" + MedalTypeSpriteName(medal));
      medalObj.transform.SetParent(MedalContent.transform, false);
      // Each new icon goes first, so the last medal in the list is shown leftmost or topmost.
      medalObj.transform.SetAsFirstSibling();

      _listMedalObject.Add(medalObj, medal);
    }
    MedalContent.SetActive(true);
    SetClickMedals();
  }

  private void KiemTraHuanChuong()
  {
    var chipPlayer = ZPlayerPrefs.GetLong("chipPlayer");

    // Thresholds are cumulative. For example, a balance of 2,000,000,000,000 exceeds the first two
    // checks and earns both ConBacHangBet and ConBacHangBa.
    if (chipPlayer > 100000000000)
    {
      _listHuanChuong.Add(MedalType.ConBacHangBet);
    }

    if (chipPlayer > 1000000000000)
    {
      _listHuanChuong.Add(MedalType.ConBacHangBa);
    }

    if (chipPlayer > 10000000000000)
    {
      _listHuanChuong.Add(MedalType.ConBacHangNhi);
    }

    if (chipPlayer > 100000000000000)
    {
      _listHuanChuong.Add(MedalType.ConBacHangNhat);
    }

    var TimeWatchVideo = ZPlayerPrefs.GetFloat("timeWatchVideo");
    var TimePlayer = ZPlayerPrefs.GetFloat("timePlayer");

    // The lower tier needs TimePlayer above 86,400 and TimeWatchVideo above 500. The higher tier
    // needs more than 432,000 and 5000.
    if (TimePlayer > 3600 * 24 && TimeWatchVideo > 500)
    {
      _listHuanChuong.Add(MedalType.BacDauBoiTinhHangNhi);
    }

    if (TimePlayer > 3600 * 24 * 5 && TimeWatchVideo > 5000)
    {
      _listHuanChuong.Add(MedalType.BacDauBoiTinhHangNhat);
    }


    var medalTypes = (MedalType[])Enum.GetValues(typeof(MedalType));
    foreach (var m in medalTypes)
    {
      // Medals flagged earlier are kept even if current values no longer meet their thresholds.
      // Contains prevents a medal from appearing twice.
      if (ZPlayerPrefs.GetInt(m.ToString()) == 1 && !_listHuanChuong.Contains(m))
        _listHuanChuong.Add(m);
    }
  }

  private void SetClickMedals()
  {
    // The initAction guard ensures listeners are attached only once.
    if (!initAction && MedalContent.activeSelf)
    {
      foreach (var m in _listMedalObject)
      {
        // Each foreach iteration has its own m, so every button shows its own medal.
        m.Key.GetComponent<Button>().onClick.AddListener(() => ShowThongTin(m.Value));
      }

      initAction = true;
    }
  }

  private void ShowThongTin(MedalType medal)
  {
    NotiBoard.OpenNoti($"<b>{MedalTypeName(medal)}</b> {MedalTypeInfo(medal)}\n{NgonNguFactory.Instance.Requirement}: {MedalTypeRequirement(medal)} <b>\n({NgonNguFactory.Instance.Awarded})</b>", NgonNguFactory.Instance.Medal, null);
  }

  string MedalTypeSpriteName(MedalType m)
  {
    switch (m)
    {
      case MedalType.ConBacHangBet:
        return "conbacbet";
      case MedalType.ConBacHangBa:
        return "conbac3";
      case MedalType.ConBacHangNhi:
        return "conbac2";
      case MedalType.ConBacHangNhat:
        return "conbac1";
      case MedalType.BacDauBoiTinhHangNhi:
        return "bacdauboitinh2";
      case MedalType.BacDauBoiTinhHangNhat:
        return "bacdauboitinh1";
      default:
        return string.Empty;
    }
  }

  string MedalTypeName(MedalType m)
  {
    // The enum's integer value selects the localized text.
    return NgonNguFactory.Instance.MedalName((int)m);
  }

  string MedalTypeInfo(MedalType m)
  {
    return NgonNguFactory.Instance.MedalInfos((int)m);
  }

  string MedalTypeRequirement(MedalType m)
  {
    return NgonNguFactory.Instance.MedalRequirement((int)m);
  }
}
