// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that holds the products added and answers every purchase unpaid; not the real SDK.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : class;
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// Only the id is kept and the type is ignored; Unity IAP keeps both in the product's
        /// definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata(StandInStore.Price);
            // Every product is offered, priced with the fixed Price text; in Unity IAP both come
            // from the store.
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all = new List<Product>();

        internal ProductCollection(List<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
                all.Add(new Product(definition));
        }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        // Answers at once: the store holds the products added, each available.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("Store: initialized with " + builder.definitions.Count + " product(s)");
            // OnInitialized runs before Initialize returns and failure is never reported; Unity
            // IAP answers later, once the store replies, and can call OnInitializeFailed.
            listener.OnInitialized(new StandInStore(listener, builder.definitions), new StandInStore.Extensions());
        }
    }

    // The store's side of the stand-in. No one pays here, so a purchase fails unless a test has
    // set ConfirmPurchases.
    public class StandInStore : IStoreController
    {
        // The price text the store gives every product.
        public const string Price = "$0.00";

        // Test-only: when true, a purchase is confirmed and reaches the listener's ProcessPurchase.
        public static bool ConfirmPurchases;

        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions);
        }

        public void InitiatePurchase(Product product)
        {
            if (ConfirmPurchases)
            {
                Debug.Log("Store: purchase of " + product.definition.id + " confirmed (test)");
                // The result ProcessPurchase returns is ignored; Unity IAP finishes the
                // transaction on Complete and keeps a Pending one open.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Debug.Log("Store: purchase of " + product.definition.id + " failed: not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        // Test-only: back to the default store, which confirms nothing.
        public static void ResetStandIn()
        {
            ConfirmPurchases = false;
        }

        internal class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : class
            {
                return this as T;
            }

            // Nothing was ever bought here, so there is nothing to restore.
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Store: nothing to restore");
                callback(false);
            }
        }
    }
}
