// Stand-in for Unity IAP (UnityEngine.Purchasing): a store product, its definition and its store metadata.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            storeSpecificId = id;
        }

        public string storeSpecificId { get; }
    }

    /// <summary>What the store says about a product; with no store here, no price is known.</summary>
    public class ProductMetadata
    {
        internal ProductMetadata()
        {
        }

        public decimal localizedPrice { get; internal set; }

        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; } = new ProductMetadata();

        public bool availableToPurchase { get; internal set; }

        /// <summary>The receipt of the last paid purchase of this product; null while it has none.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> products = new List<Product>();

        internal ProductCollection()
        {
        }

        internal void Add(Product product)
        {
            products.Add(product);
        }

        internal bool Contains(Product product)
        {
            return products.Contains(product);
        }

        internal int Count
        {
            get { return products.Count; }
        }

        public Product WithID(string id)
        {
            foreach (Product product in products)
            {
                if (product.definition.storeSpecificId == id)
                {
                    return product;
                }
            }
            return null;
        }
    }
}
