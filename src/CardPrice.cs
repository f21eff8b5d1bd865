/*
 * Fills a six-tier purchase list once, in Awake. Each Prices label shows the chips a tier grants,
 * each Gia label shows its real-money price string from the language strings, and each Bonus label
 * shows the same ad-removal bonus text. Prices, Gia and Bonus each need at least six entries.
 */
using UnityEngine;
using UnityEngine.UI;
using Config;
using TienLen.NgonNgu;
using CodeStage.AntiCheat.ObscuredTypes;

public class CardPrice : MonoBehaviour
{
    public Text[] Prices;
    public Text[] Gia;
    public Text[] Bonus;
    private Parameters _parameter = new Parameters();
    private void Awake()
    {
        // Each tier key is 100 times the ObscuredLong face value; for slot 0 that is 100 × 100 =
        // 10000. GetCardSalary turns the key into the chip amount, which is shown with a leading
        // plus sign.
        Prices[0].text = "+" + _parameter.GetCardSalary(100 * (ObscuredLong)(100)).ToString("N0", Const.CultureXu) + " " + NgonNguFactory.Instance.Currency;
        Prices[1].text = "+" + _parameter.GetCardSalary(100 * (ObscuredLong)(200)).ToString("N0", Const.CultureXu) + " " + NgonNguFactory.Instance.Currency;
        Prices[2].text = "+" + _parameter.GetCardSalary(100 * (ObscuredLong)(500)).ToString("N0", Const.CultureXu) + " " + NgonNguFactory.Instance.Currency;
        Prices[3].text = "+" + _parameter.GetCardSalary(100 * (ObscuredLong)(1000)).ToString("N0", Const.CultureXu) + " " + NgonNguFactory.Instance.Currency;
        Prices[4].text = "+" + _parameter.GetCardSalary(100 * (ObscuredLong)(2000)).ToString("N0", Const.CultureXu) + " " + NgonNguFactory.Instance.Currency;
        Prices[5].text = "+" + _parameter.GetCardSalary(100 * (ObscuredLong)(5000)).ToString("N0", Const.CultureXu) + " " + NgonNguFactory.Instance.Currency;
        
        // These labels are set only in Awake, so a later language switch does not change them
        // while this object lives.
        Gia[0].text = NgonNguFactory.Instance.Price1 + " " + NgonNguFactory.Instance.CurrencyReal;
        Gia[1].text = NgonNguFactory.Instance.Price2 + " " + NgonNguFactory.Instance.CurrencyReal;
        Gia[2].text = NgonNguFactory.Instance.Price3 + " " + NgonNguFactory.Instance.CurrencyReal;
        Gia[3].text = NgonNguFactory.Instance.Price4 + " " + NgonNguFactory.Instance.CurrencyReal;
        Gia[4].text = NgonNguFactory.Instance.Price5 + " " + NgonNguFactory.Instance.CurrencyReal;
        Gia[5].text = NgonNguFactory.Instance.Price6 + " " + NgonNguFactory.Instance.CurrencyReal;

        Bonus[0].text = NgonNguFactory.Instance.BonusRemoveAds;
        Bonus[1].text = NgonNguFactory.Instance.BonusRemoveAds;
        Bonus[2].text = NgonNguFactory.Instance.BonusRemoveAds;
        Bonus[3].text = NgonNguFactory.Instance.BonusRemoveAds;
        Bonus[4].text = NgonNguFactory.Instance.BonusRemoveAds;
        Bonus[5].text = NgonNguFactory.Instance.BonusRemoveAds;
    }
}
