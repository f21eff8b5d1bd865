/*
 * Avatar picker. On enable it fills the content panel with one clone of the template per sprite.
 * SetAvatar highlights the clicked clone and remembers its sprite name. SaveAvatar stores that
 * sprite's index, hides the picker, grants a first-run chip balance inside a notice callback, and
 * asks FirebaseManager to update chips and avatar.
 */
using Manager;
using TienLen.NgonNgu;
using UnityEngine;
using UnityEngine.UI;

public class SelectAvatarManager : MonoBehaviour
{
  public Text Title;
  public Text Button;
  public GameObject contentElement;
  public GameObject avatarElement;
  public GameObject borderAvatarElement;
  private string nameAvatar;
  private GameObject lastAvatarElement;
  private Config.Parameters _parameter = new Config.Parameters();

  /// <summary>
  /// This is set in OnEnable, or found in the scene on first access if accessed earlier.
  /// </summary>
  private static SelectAvatarManager _instance;

  public static SelectAvatarManager Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = FindObjectOfType<SelectAvatarManager>();
      }

      return _instance;
    }
  }

  void OnEnable()
  {
    _instance = this;

    Title.text = NgonNguFactory.Instance.SelectAvatar;
    Button.text = NgonNguFactory.Instance.Start;

    var sprites = AvatarSprites.GetSprites();
    foreach (var sprite in sprites)
    {
      var clone = Instantiate(avatarElement, contentElement.transform, false);
      var cloneImage = clone.GetComponent<Image>();
      cloneImage.sprite = sprite;
      clone.transform.localScale = Vector3.one;

      // The first clone starts as lastAvatarElement, so the first SetAvatar call has a previous
      // element to reset.
      if (lastAvatarElement == null)
      {
        lastAvatarElement = clone;
      }
    }

    borderAvatarElement.SetActive(false);
  }


  public void SetAvatar(GameObject avatarElement)
  {
    this.nameAvatar = avatarElement.GetComponent<Image>().sprite.name;
    // The previous choice returns to full opacity, while the new one is dimmed to alpha 150, about
    // 59%.
    lastAvatarElement.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    avatarElement.GetComponent<Image>().color = new Color32(255, 255, 255, 150);
    // The single border object moves onto the chosen clone instead of creating a new border.
    borderAvatarElement.transform.localPosition = avatarElement.transform.localPosition;
    lastAvatarElement = avatarElement;
    borderAvatarElement.SetActive(true);
  }

  public void SaveAvatar()
  {
    // nameAvatar stays null until SetAvatar runs.
    if (nameAvatar != null)
    {
      var sprites = AvatarSprites.GetSprites();

      for (int i = 0; i < sprites.Length; i++)
      {
        // The index, not the name, is stored; the first sprite with a matching name wins.
        if (sprites[i].name == nameAvatar)
        {
          ZPlayerPrefs.SetInt("nameAvatar", i);
          ZPlayerPrefs.Save();
          break;
        }
      }

      gameObject.SetActive(false);

      // Tạo thông điệp chào mừng
      if (Switcher.Get("first_run"))
      {
        NotiBoard.OpenNoti(
          NgonNguFactory.Instance.FirstPlay + " " + _parameter.FirstSalary + " " + NgonNguFactory.Instance.Currency,
          NgonNguFactory.Instance.Congratulation,
          () =>
          {
            // The first-run balance is written only when the player confirms the notice, and the
            // flag is then cleared.
            ZPlayerPrefs.SetLong("chipPlayer", (long)_parameter.FirstSalary);
            Switcher.Set("first_run", false);
            ZPlayerPrefs.Save();
          });
      }

      // These calls run right after the notice opens, not inside its callback, so they do not wait
      // for the first-run balance to be written.
      Singleton<FirebaseManager>.Instance.UpdateChip();
      Singleton<FirebaseManager>.Instance.UpdateNameAvatar();
    }
    else
    {
      NotiBoard.FadeText(NgonNguFactory.Instance.PleaseSelectAvatar);
    }
  }
}
