// Stand-in for Unity IAP (UnityEngine.Purchasing), the store's billing. It answers on a later
// frame, as a store does, and it answers unpaid: every purchase fails as declined. Only a test's
// own call to UnityPurchasing.ApproveNextPurchase lets one purchase go through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>A product's ids in each store.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, string store) { byStore[store] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only a GooglePlay id is taken, with the product id as the fallback, so an
            // AppleAppStore id in storeIDs is never used here, while Unity IAP uses the id for the
            // store it runs on.
            string storeId = storeIDs.Where(s => s.Key == GooglePlay.Name).Select(s => s.Value).FirstOrDefault() ?? id;
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = storeId, type = type },
                availableToPurchase = true
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static int approved;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            store.products.all.AddRange(builder.products);
            // Initialization always succeeds here, one frame later, and OnInitializeFailed is
            // never called, though Unity IAP calls it when the store can't be reached or offers no
            // products.
            Engine.Later(() => listener.OnInitialized(store, store));
        }

        /// <summary>For tests only: the next purchase goes through.</summary>
        public static void ApproveNextPurchase() { approved++; }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public Store(IStoreListener listener) { this.listener = listener; products = new ProductCollection(); }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                bool paid = approved > 0;
                if (paid) approved--;
                Engine.Later(() =>
                {
                    // The PurchaseProcessingResult that ProcessPurchase returns is ignored, so
                    // Pending holds nothing open here, where Unity IAP keeps the transaction until
                    // ConfirmPendingPurchase.
                    if (paid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            /// <summary>
            /// Restoring always reports success and delivers no purchase, where Unity IAP calls
            /// ProcessPurchase again for each restored product.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { Engine.Later(() => callback(true)); }
        }
    }
}
