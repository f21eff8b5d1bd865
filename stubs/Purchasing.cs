// Stand-in for Unity IAP: no store is reached. The catalog is read from Resources/IAPProductCatalog.json and the store
// answers unpaid: every purchase fails with PurchaseFailureReason.PurchasingUnavailable (no store account exists here).
// UnityPurchasing.Store holds that answer; only test code, with an IStoreAnswer of its own, can make purchases pay.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.Events;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable exists here; Unity IAP also has NonConsumable and Subscription.
    /// </summary>
    public enum ProductType { Consumable }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { }

    /// <summary>
    /// Only Complete exists here; Unity IAP also has Pending, which leaves a purchase unfinished
    /// until it is confirmed later.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    public interface IStoreController { }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    // How the store answers a purchase: null when it is paid, otherwise why it failed.
    public interface IStoreAnswer
    {
        PurchaseFailureReason? Purchase(Product product);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class IDs
    {
        /// <summary>
        /// The store-specific IDs are dropped here; in Unity IAP they map a product to its ID in
        /// each store.
        /// </summary>
        public void Add(string id, params string[] stores) { }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class Product
    {
        internal Product(string id) { definition = new ProductDefinition(id); }
        public ProductDefinition definition { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        /// <summary>
        /// No product is recorded: both overloads return the builder unchanged, and Instance
        /// ignores its modules, unlike Unity IAP, whose builder collects the products it then
        /// fetches from the store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return this; }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) { return this; }
    }

    public class StoreID
    {
        public string store;
        public string id;
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        [JsonProperty] List<StoreID> storeIDs = new List<StoreID>();
        public ICollection<StoreID> allStoreIDs { get { return storeIDs; } }
    }

    public class ProductCatalog
    {
        [JsonProperty] List<ProductCatalogItem> products = new List<ProductCatalogItem>();
        public ICollection<ProductCatalogItem> allProducts { get { return products; } }

        public static ProductCatalog LoadDefaultCatalog()
        {
            string path = Path.Combine(Engine.ResourcesFolder, "IAPProductCatalog.json");
            return File.Exists(path) ? JsonConvert.DeserializeObject<ProductCatalog>(File.ReadAllText(path)) : new ProductCatalog();
        }
    }

    public static class UnityPurchasing
    {
        class Unpaid : IStoreAnswer
        {
            public PurchaseFailureReason? Purchase(Product product) { return PurchaseFailureReason.PurchasingUnavailable; }
        }

        class Controller : IStoreController, IExtensionProvider { }

        internal static IStoreListener Listener;

        public static IStoreAnswer Store { get; set; } = new Unpaid();

        /// <summary>
        /// OnInitialized runs at once, inside this call, and OnInitializeFailed is never raised;
        /// Unity IAP answers later, after reaching the store, and can fail.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Listener = listener;
            var controller = new Controller();
            listener.OnInitialized(controller, controller);
        }
    }

    public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

    public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

    // The codeless IAP button: the scene wires a Button's onClick to PurchaseProduct and the two events to the game.
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        public void PurchaseProduct()
        {
            var product = new Product(productId);
            var failure = UnityPurchasing.Store.Purchase(product);
            Engine.Print("[store] " + productId + ": " + (failure == null ? "paid" : "failed, " + failure));
            if (failure == null)
            {
                UnityPurchasing.Listener?.ProcessPurchase(new PurchaseEventArgs(product));
                onPurchaseComplete.Invoke(product);
            }
            else
            {
                UnityPurchasing.Listener?.OnPurchaseFailed(product, failure.Value);
                onPurchaseFailed.Invoke(product, failure.Value);
            }
        }
    }
}
