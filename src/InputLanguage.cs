/*
 * Applies the saved language on enable by invoking the matching button's click handler, falling
 * back to the Vietnamese button when the value is unset or unknown. Select saves a new choice and
 * resets the language strings.
 */
using UnityEngine;
using TienLen.NgonNgu;
using UnityEngine.UI;

public class InputLanguage : MonoBehaviour
{
    // English, VietNam
    public Button English;
    public Button VietNam;

    void OnEnable()
    {
        switch (ZPlayerPrefs.GetString("language"))
        {
            case "english":
                English.onClick.Invoke();
                break;
            case "vietnamese":
                VietNam.onClick.Invoke();
                break;
            default:
                VietNam.onClick.Invoke();
                break;
        }
    }

    public void Select(string value)
    {
        ZPlayerPrefs.SetString("language", value);
        ZPlayerPrefs.Save();
        NgonNguFactory.ResetNgonNgu();
    }
}
