// Stands in for Unity IAP (UnityEngine.Purchasing): configuration, products and the store
// controller. Initialising reports the configured products on the next frame; a purchase answers
// unpaid (OnPurchaseFailed, UserCancelled). Only a test's own call, StoreStandIn.CompletePurchase,
// delivers a receipt to ProcessPurchase. Prices are "" unless a test sets one (StoreStandIn.SetPrice).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    // Store-specific ids: product id -> stores it is sold under.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                byStore[store] = id;
            }
        }

        internal string For(string store)
        {
            string id;
            return byStore.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return byStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored in this stub; in Unity IAP they decide which stores the builder
        /// configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the id listed for Google Play is used here, falling back to the product id;
            // Unity IAP takes the id listed for whichever store is active.
            string storeId = storeIDs == null ? null : storeIDs.For(GooglePlay.Name);
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeId ?? id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = string.Empty;
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            // Every product is available to purchase in this stub; Unity IAP sets this from what
            // the store reports.
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }
        public HashSet<Product> set { get; private set; }

        internal ProductCollection(Product[] products)
        {
            all = products;
            set = new HashSet<Product>(products);
        }

        public Product WithID(string id)
        {
            return Array.Find(all, p => p.definition.id == id) ?? Array.Find(all, p => p.definition.storeSpecificId == id);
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

    // Parsed by the game with JsonUtility, so its members are fields.
    [Serializable]
    public class UnifiedReceipt
    {
        public string Payload;
        public string Store;
    }

    /// <summary>
    /// Empty in this stub; in Unity IAP this interface hands out store extensions through
    /// GetExtension&lt;T&gt;().
    /// </summary>
    public interface IExtensionProvider
    {
    }

    /// <summary>
    /// Has fewer members than the Unity IAP interface, which also offers InitiatePurchase overloads
    /// taking a Product and FetchAdditionalProducts.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId, string payload);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        // With no product configured the store reports NoProductsAvailable.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreStandIn.Controller store = new StoreStandIn.Controller(listener, builder.products);
            StoreStandIn.current = store;
            PluginFrame.Next(() =>
            {
                if (store.products.all.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                }
                else
                {
                    listener.OnInitialized(store, store);
                }
            });
        }
    }

    // The stand-in's own store. Records what the game asked of it; only a test's call pays.
    public static class StoreStandIn
    {
        public static readonly List<string> Initiated = new List<string>();
        public static readonly List<string> Confirmed = new List<string>();
        internal static Controller current;
        private static readonly Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();

        static StoreStandIn()
        {
            EngineHost.ResetHooks += () =>
            {
                Initiated.Clear();
                Confirmed.Clear();
                prices.Clear();
                current = null;
            };
        }

        // A test's own price for a product id, used by products reported from then on.
        public static void SetPrice(string productId, decimal price, string priceString, string currencyCode)
        {
            prices[productId] = new ProductMetadata { localizedPrice = price, localizedPriceString = priceString, isoCurrencyCode = currencyCode };
        }

        // A test's own call: the store pays for the product with this receipt and hands it to ProcessPurchase.
        public static PurchaseProcessingResult CompletePurchase(string productId, string receipt)
        {
            Product product = current == null ? null : current.products.WithID(productId);
            if (product == null)
            {
                throw new InvalidOperationException("The store does not hold the product " + productId);
            }
            product.receipt = receipt;
            return current.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        internal class Controller : IStoreController, IExtensionProvider
        {
            internal readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            internal Controller(IStoreListener listener, List<ProductDefinition> definitions)
            {
                this.listener = listener;
                Product[] all = new Product[definitions.Count];
                for (int i = 0; i < all.Length; i++)
                {
                    ProductMetadata price;
                    all[i] = new Product(definitions[i], prices.TryGetValue(definitions[i].id, out price) ? price : new ProductMetadata());
                }
                products = new ProductCollection(all);
            }

            /// <summary>
            /// The payload is ignored in this stub.
            /// </summary>
            public void InitiatePurchase(string productId, string payload)
            {
                Initiated.Add(productId);
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Debug.LogError("Unity IAP: unknown product " + productId);
                    return;
                }
                PluginFrame.Next(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
            }

            public void ConfirmPendingPurchase(Product product)
            {
                // Only records the id in this stub; Unity IAP finishes the pending transaction
                // with the store.
                Confirmed.Add(product.definition.id);
            }
        }
    }
}
