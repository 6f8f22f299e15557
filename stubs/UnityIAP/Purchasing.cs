// Stand-in for Unity IAP's UnityEngine.Purchasing (the package is not here): the store initialises
// on the next frame with the products the code configured (no prices known: localizedPriceString is
// empty); every purchase answers unpaid on the next frame through OnPurchaseFailed(PaymentDeclined);
// the Apple restore completes on the next frame with true and nothing restored (no ProcessPurchase).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Imitates the parts of Unity IAP the game calls, so that initialisation, purchases and Apple
    /// restores finish through the listener on a later frame with no store behind them.
    /// ConfigurationBuilder collects Products whose store id is picked from the IDs by platform,
    /// and UnityPurchasing.Initialize hands them to one object that serves as controller, extension
    /// provider and Apple extension.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    /// <summary>
    /// Unity IAP's PurchaseFailureReason and InitializationFailureReason have several members; this
    /// stub keeps only the one it raises, and none for initialisation failure, which it never
    /// reports.
    /// </summary>
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>A product's id in each store, filled by a collection initializer { id, storeName }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, string store) { byStore[store] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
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
            string store = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer
                ? AppleAppStore.Name : Application.platform == RuntimePlatform.Android ? GooglePlay.Name : null;
            string storeId;
            if (store == null || !storeIDs.byStore.TryGetValue(store, out storeId)) storeId = id;
            products.Add(new Product(new ProductDefinition(id, storeId)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        internal ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true in this stub; in Unity IAP it reflects what the store reported for the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        /// <summary>No purchase is ever made here, so there is never a receipt.</summary>
        public string receipt { get { return null; } }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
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

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.products.ToArray()));
            NextFrame.Run(() => listener.OnInitialized(store, store));
        }

        // The one store: it knows the configured products and takes no payment.
        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(Product product)
            {
                NextFrame.Run(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            public void RestoreTransactions(Action<bool> callback) { NextFrame.Run(() => callback(true)); }
        }
    }
}
