/*
 * Registers every product in the default IAP catalog with Unity Purchasing during Awake and serves
 * as the store listener. A product with per-store IDs gets those mappings; any other product is
 * registered under its catalog id alone.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class IAPInitialization : MonoBehaviour, IStoreListener
{

    private void Awake()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
        foreach (ProductCatalogItem product in catalog.allProducts)
        {
            if (product.allStoreIDs.Count > 0)
            {
                var ids = new IDs();

                foreach (var storeId in product.allStoreIDs)
                    ids.Add(storeId.id, storeId.store);


                builder.AddProduct(product.id, product.type, ids);
            }
            else
                builder.AddProduct(product.id, product.type);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    #region Implementation of IStoreListener


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    /// <summary>
    /// Returning Complete tells the store to finish every purchase at once, and nothing is granted
    /// in this class.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
    }


    #endregion
}
