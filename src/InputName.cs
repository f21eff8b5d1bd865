/*
 * Name-entry screen. On enable it pre-fills any stored name and sets localized labels.
 * SavePlayerName stores a non-empty name and switches to the avatar chooser; otherwise it shows a
 * fading message.
 */
using TienLen.NgonNgu;
using UnityEngine;
using UnityEngine.UI;

public class InputName : MonoBehaviour
{
  public InputField inputName;
  public GameObject ChonAvatar;

  public Text WelcomeText;
  public Text InputFieldText;
  public Text ButtonText;
  public Text NoteText;

  void OnEnable()
  {
    if (ZPlayerPrefs.GetString("playerName") != string.Empty)
    {
      inputName.text = ZPlayerPrefs.GetString("playerName");
    }

    WelcomeText.text = NgonNguFactory.Instance.Welcome;
    InputFieldText.text = NgonNguFactory.Instance.EnterHere;
    ButtonText.text = NgonNguFactory.Instance.ButtonNext;
    NoteText.text = NgonNguFactory.Instance.MaximumCharacterName;
  }

  public void SavePlayerName()
  {
    // Only the exact empty string is rejected, so a name of spaces is accepted.
    if (inputName.text != string.Empty)
    {
      // This screen is hidden before the name is saved, and the save still runs afterwards in the
      // same call.
      ChonAvatar.SetActive(true);
      gameObject.SetActive(false);
      ZPlayerPrefs.SetString("playerName", inputName.text);
      ZPlayerPrefs.Save();
      return;
    }
    NotiBoard.FadeText(NgonNguFactory.Instance.NameNotBlank);
  }
}
