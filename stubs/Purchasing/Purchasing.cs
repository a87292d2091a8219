// Stands in for Unity IAP (namespace UnityEngine.Purchasing): a billing service that holds the
// configured products and answers every purchase unpaid (OnPurchaseFailed with PaymentDeclined).
// Only a test may let one purchase go through, by setting StoreStandIn.PayNextPurchase. Prices come
// from the store's price list, StoreStandIn.Prices (store-specific id -> price text), empty here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>Store-specific product ids, keyed by store name.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) byStore[store] = id;
        }

        internal string For(string store, string fallback)
        {
            string id;
            return byStore.TryGetValue(store, out id) ? id : fallback;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules passed in are ignored here, whereas Unity IAP builds its configuration
            // from the given purchasing modules.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the id for the one fixed store name is kept, falling back to the product id,
            // and the product type is dropped. Unity IAP keeps the type and every store's id.
            var storeId = storeIDs == null ? id : storeIDs.For(StoreStandIn.StoreName, id);
            products.Add(new Product(new ProductDefinition(id, storeId)));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
    }

    public class ProductMetadata
    {
        /// <summary>The price text from the store's price list; empty for a product not on it.</summary>
        public string localizedPriceString { get; internal set; } = string.Empty;
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// This is always true here, whereas in Unity IAP it comes from what the store reports for
        /// the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        /// <summary>The receipt of the last purchase that went through; null before.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> all;
        internal ProductCollection(List<Product> all) { this.all = all; }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            foreach (var product in builder.products)
            {
                string price;
                if (StoreStandIn.Prices.TryGetValue(product.definition.storeSpecificId, out price))
                    product.metadata.localizedPriceString = price;
            }
            var store = new StoreStandIn(listener, builder.products);
            // This calls back at once, inside Initialize, and never calls OnInitializeFailed.
            // Unity IAP initializes asynchronously and reports failures through that callback.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store: answers every purchase unpaid. Test hook: PayNextPurchase, set only by a test,
    /// lets the next purchase go through (ProcessPurchase with a receipt), then clears itself.
    /// </summary>
    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal const string StoreName = GooglePlay.Name;

        public static bool PayNextPurchase;

        /// <summary>The store's price list, by store-specific product id (tests fill it).</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        readonly IStoreListener listener;

        internal StoreStandIn(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (product == null || products.WithID(product.definition.id) != product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!PayNextPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            PayNextPurchase = false;
            product.receipt = "{\"Store\":\"" + StoreName + "\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N")
                + "\",\"Payload\":\"" + product.definition.storeSpecificId + "\"}";
            // The result the listener returns is ignored, so a Pending answer does not keep the
            // purchase open awaiting confirmation, as it does in Unity IAP. The callback also runs
            // synchronously, inside InitiatePurchase.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>()
        {
            return this is T ? (T)(object)this : default(T);
        }

        /// <summary>Nothing was ever bought for real, so there is nothing to restore.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null) callback(true);
        }
    }
}
