// Billing stand-in for Unity IAP (UnityEngine.Purchasing): initializes with the products the game
// adds, each available at a placeholder price; every purchase is declined through OnPurchaseFailed
// unless a test's own code sets ApprovePurchases. No setting or start can approve.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    /// <summary>
    /// This enum has no members in this stub. Unity IAP defines reasons such as
    /// PurchasingUnavailable, NoProductsAvailable and AppNotKnown.
    /// </summary>
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_Products = new List<Product>();
        public Product WithID(string id) { return m_Products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition { id = id, storeSpecificId = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Only a test's own call may set this; nothing in the program does.</summary>
        public static bool ApprovePurchases;

        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener Listener;
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                Engine.NextFrame(() =>
                {
                    Debug.Log("Store: purchase of " + product.definition.id + (ApprovePurchases ? " approved" : " declined"));
                    if (ApprovePurchases) Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    else Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { Listener = listener };
            foreach (ProductDefinition definition in builder.m_Products)
                store.products.m_Products.Add(new Product { definition = definition, availableToPurchase = true, metadata = new ProductMetadata { localizedPriceString = "$0.99" } });
            // Initialization always succeeds on a later frame, and OnInitializeFailed is never
            // called. Unity IAP calls it when the store cannot be reached or offers no products.
            Engine.NextFrame(() => listener.OnInitialized(store, store));
        }
    }
}
