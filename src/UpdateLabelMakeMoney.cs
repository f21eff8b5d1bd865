/*
 * Keeps a label showing the saved chip balance. It sets the text on enable and rewrites it on
 * every ZPlayerPrefs.Change event. The handler is subscribed in Awake and kept in _change, so
 * OnDestroy can remove the same delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using TienLen.NgonNgu;
using Config;
using CodeStage.AntiCheat.ObscuredTypes;

public class UpdateLabelMakeMoney : MonoBehaviour
{
    public Text moneyLabel;
    public GameObject napCard;
    public GuideMenuStart guide;
    private Parameters _parameter = new Parameters();
    private System.EventHandler<PrefsEventArgs> _change;

    void Awake()
    {        
        ZPlayerPrefs.Change += _change = (sender, e) => 
        {
             UpdateMoneyLabel();
        };
    }
    void OnDestroy()
    {
        ZPlayerPrefs.Change -= _change;
    }
    void OnEnable()
    {
        moneyLabel.text = ZPlayerPrefs.GetLong("chipPlayer").ToString("N0", Const.CultureXu);
    }
    void UpdateMoneyLabel()
    {
        // This guards change events that arrive while moneyLabel is unset or destroyed.
        if (moneyLabel != null)
        {
            moneyLabel.text = ZPlayerPrefs.GetLong("chipPlayer").ToString("N0", Const.CultureXu);
        }
    }
}
