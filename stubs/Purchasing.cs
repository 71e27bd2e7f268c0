// Stand-in for the Unity IAP store plug-in (namespace UnityEngine.Purchasing), a billing stand-in
// written from src/InappController.cs. Only the members the game calls.
// It answers unpaid: every purchase ends in OnPurchaseFailed with PurchaseFailureReason.UserCancelled.
// Test-only hooks (no start, setting or example command may use them):
//   UnityPurchasing.approvePurchases = true   purchases reach ProcessPurchase instead
//   UnityPurchasing.SetPrice(id, price)       localized price string of a product (empty otherwise)
//   UnityPurchasing.Reset()                   back to unpaid, no prices
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Fakes Unity IAP in-process with prices set beforehand. Initialize calls OnInitialized before
    /// it returns, whereas Unity IAP reports initialization later and asynchronously. ProductType
    /// and PurchaseFailureReason hold one member each here, while the real enums have several.
    /// </summary>
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { UserCancelled }

    // Initialization never fails here, so no reason is ever given.
    public enum InitializationFailureReason { }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    // Store-specific ids of a product, by store name.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, string store) { ids[store] = id; }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        /// <summary>
        /// Unlike Unity IAP, the product type and the store-specific IDs are ignored here, so every
        /// product is known only by its plain id.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly string storeSpecificId; // one store here: the same as id

        public ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class ProductMetadata
    {
        public readonly string localizedPriceString;

        public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        public readonly bool availableToPurchase;

        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            // This is always true here, while Unity IAP sets it from the store's answer for the
            // product.
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        public readonly Product[] all;

        public ProductCollection(Product[] all) { this.all = all; }

        public Product WithID(string id)
        {
            foreach (Product p in all)
                if (p.definition.id == id) return p;
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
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
        // Test-only: see the top of this file.
        public static bool approvePurchases;
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

        public static void SetPrice(string productId, string localizedPriceString) { prices[productId] = localizedPriceString; }

        public static void Reset()
        {
            approvePurchases = false;
            prices.Clear();
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in builder.products)
            {
                string price;
                prices.TryGetValue(d.id, out price);
                products.Add(new Product(d, new ProductMetadata(price ?? "")));
            }
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products.ToArray())), new ExtensionProvider());
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            /// <summary>
            /// A purchase is settled inside this call. Any PurchaseProcessingResult returned by
            /// ProcessPurchase, including Pending, is discarded, so nothing is confirmed later as
            /// it would be in Unity IAP.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (approvePurchases)
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            }
        }

        private class ExtensionProvider : IExtensionProvider
        {
            private readonly AppleExtensions apple = new AppleExtensions();

            public T GetExtension<T>()
            {
                return apple is T ? (T)(object)apple : default(T);
            }
        }

        // Nothing was ever paid, so a restore finds nothing and reports that it ran.
        private class AppleExtensions : IAppleExtensions
        {
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}
