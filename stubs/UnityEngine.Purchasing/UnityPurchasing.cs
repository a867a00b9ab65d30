// Stand-in for Unity IAP (UnityEngine.Purchasing): the purchasing entry points; the store behind them is a billing service that answers unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.RemoveAll(p => p.storeSpecificId == id);
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static string paidReceipt;

        /// <summary>
        /// For tests only: the next purchase answers paid, with <paramref name="receipt"/> as the store's receipt.
        /// Without this call every purchase fails.
        /// </summary>
        public static void AnswerNextPurchasePaid(string receipt)
        {
            paidReceipt = receipt;
        }

        internal static bool TakePaidAnswer(out string receipt)
        {
            receipt = paidReceipt;
            paidReceipt = null;
            return receipt != null;
        }

        /// <summary>Sets the store up with the builder's products and answers the listener on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.Products);
            EngineLoop.NextFrame(() =>
            {
                if (store.products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                listener.OnInitialized(store, store);
            });
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;

        public Store(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection();
            foreach (ProductDefinition definition in definitions)
            {
                products.Add(new Product(definition) { availableToPurchase = true });
            }
        }

        public ProductCollection products { get; }

        /// <summary>Answers on the next frame: failed, unless a test asked for a paid answer.</summary>
        public void InitiatePurchase(Product product)
        {
            EngineLoop.NextFrame(() =>
            {
                if (product == null || !products.Contains(product) || !product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!UnityPurchasing.TakePaidAnswer(out string receipt))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    return;
                }
                product.receipt = receipt;
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>()
        {
            return this is T extension ? extension : default;
        }

        /// <summary>No store account here, so there is nothing to restore: answers false on the next frame.</summary>
        public void RestoreTransactions(System.Action<bool> callback)
        {
            EngineLoop.NextFrame(() => callback(false));
        }
    }
}
