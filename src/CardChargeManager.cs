/*
 * Handles in-app purchase results from Unity IAP. On success it adds to the chip balance stored in
 * ZPlayerPrefs the amount that Parameters.GetCardSalary gives for the product id, stores that
 * amount under a second key, and shows a reward notice. On failure it shows a localized message
 * chosen by the failure reason. The title text is set again from the current language each time
 * the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TienLen.NgonNgu;
using Config;
using UnityEngine.Purchasing;

public class CardChargeManager : MonoBehaviour
{
    public Text TitleText;

    int wrongNumber = 0;
    float timeWrong = -120;
    private Parameters _parameter = new Parameters();

    private void OnEnable()
    {
        // This runs on every enable, so the title follows the language that was selected most
        // recently.
        TitleText.text = NgonNguFactory.Instance.Purchase.ToUpper();
    }

    public void PurchaseComplete(Product product)
    {
        // The amount is added to the existing balance rather than replacing it. Save runs after
        // both keys are set, so they are persisted together.
        ZPlayerPrefs.SetLong("chipPlayer", ZPlayerPrefs.GetLong("chipPlayer") + _parameter.GetCardSalary(product.definition.id));
        // soTienNapCard holds only the most recent purchase amount and is overwritten each time,
        // so it is not a running total.
        ZPlayerPrefs.SetLong("soTienNapCard", _parameter.GetCardSalary(product.definition.id));
        ZPlayerPrefs.Save();
        // N0 with Const.CultureXu formats the amount with thousands separators, the same way as
        // the other chip labels.
        NotiBoard.OpenNoti(NgonNguFactory.Instance.WasRewarded 
                        + " " + _parameter.GetCardSalary(product.definition.id).ToString("N0", Const.CultureXu)
                        + " " + NgonNguFactory.Instance.Currency, NgonNguFactory.Instance.Complete, null);
    }

    public void PurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // A reason not listed here falls to default and shows no notice.
        switch (reason)
        {
            case PurchaseFailureReason.DuplicateTransaction:
                NotiBoard.OpenNoti(NgonNguFactory.Instance.DuplicateTransaction, NgonNguFactory.Instance.Failed);
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                NotiBoard.OpenNoti(NgonNguFactory.Instance.ExistingPurchasePending, NgonNguFactory.Instance.Failed);
                break;
            case PurchaseFailureReason.PaymentDeclined:
                NotiBoard.OpenNoti(NgonNguFactory.Instance.PaymentDeclined, NgonNguFactory.Instance.Failed);
                break;
            case PurchaseFailureReason.ProductUnavailable:
                NotiBoard.OpenNoti(NgonNguFactory.Instance.ProductUnavailable, NgonNguFactory.Instance.Failed);
                break;
            case PurchaseFailureReason.PurchasingUnavailable:
                NotiBoard.OpenNoti(NgonNguFactory.Instance.PurchasingUnavailable, NgonNguFactory.Instance.Failed);
                break;
            case PurchaseFailureReason.SignatureInvalid:
                NotiBoard.OpenNoti(NgonNguFactory.Instance.SignatureInvalid, NgonNguFactory.Instance.Failed);
                break;
            case PurchaseFailureReason.Unknown:
                NotiBoard.OpenNoti(NgonNguFactory.Instance.Unknown, NgonNguFactory.Instance.Failed);
                break;
            case PurchaseFailureReason.UserCancelled:
                NotiBoard.OpenNoti(NgonNguFactory.Instance.UserCancelled, NgonNguFactory.Instance.Failed);
                break;
            default:
                break;
        }
    }

}
