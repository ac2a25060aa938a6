/*
 * Holds a store product's id, display price, numeric price, currency code, type and raw JSON. An
 * entry is filled in three ways: from an id with a default type, from a Java product object, or by
 * merging another `ProductInfo`. The merge copies only fields that carry a value, so a sparse
 * update does not wipe data that is already known.
 */
using Valtanix.Native;
using UnityEngine;

namespace GARRILIA.NativeStore.Android
{
    public sealed class ProductInfo : IProductInfo
    {
        const string PRODUCT_TYPE_CONSUMABLE = "CONSUMABLE";
        const string PRODUCT_TYPE_NONCONSUMABLE = "NONCONSUMABLE";
        const string PRODUCT_TYPE_SUBSCRIPTION = "SUBSCRIPTION";

        public string ProductId { get; private set; }
        public string Price { get; private set; }
        public double PriceAmount { get; private set; }
        public string CurrencyCode { get; private set; }
        public ProductType Type { get; private set; }
        public string OriginalJson { get; private set; }

        public ProductInfo(string productId, ProductType type)
        {
            ProductId = productId;
            Type = type;
        }

        /// <summary>
        /// Without a type, a product is assumed to be `Consumable`.
        /// </summary>
        public ProductInfo(string productId) : this(productId, ProductType.Consumable)
        {
        }

        /// <summary>
        /// Type is set before Update so the argument is kept only when the Java object reports no
        /// known type.
        /// </summary>
        public ProductInfo(AndroidJavaObject javaObject, ProductType type)
        {
            Type = type;
            Update(javaObject);
        }

        public ProductInfo(AndroidJavaObject javaObject) : this(javaObject, ProductType.Consumable)
        {
        }

        internal void Update(ProductType type)
        {
            Type = type;
        }

        /// <summary>
        /// Every field is overwritten with whatever Java returns, including nulls. Only `Type` is
        /// kept when the Java "type" string matches none of the three constants.
        /// </summary>
        internal void Update(AndroidJavaObject javaObject)
        {
            ProductId = javaObject.Get<string>("productId");
            Price = javaObject.Get<string>("price");
            PriceAmount = javaObject.Get<double>("priceAmount");
            CurrencyCode = javaObject.Get<string>("currencyCode");
            OriginalJson = javaObject.Get<string>("originalJson");
            switch (javaObject.Get<string>("type"))
            {
                case PRODUCT_TYPE_CONSUMABLE:
                    Type = ProductType.Consumable;
                    break;
                case PRODUCT_TYPE_NONCONSUMABLE:
                    Type = ProductType.Nonconsumable;
                    break;
                case PRODUCT_TYPE_SUBSCRIPTION:
                    Type = ProductType.Subscription;
                    break;
                default:
                    // Unknown product type
                    break;
            }
        }

        /// <summary>
        /// Empty strings, a `PriceAmount` of 0 or less and `ProductType.None` count as "no value"
        /// and leave the current field alone. For example, merging an info with `PriceAmount` 0
        /// keeps an existing 4.99.
        /// </summary>
        internal void Update(ProductInfo info)
        {
            if (!string.IsNullOrEmpty(info.ProductId))
                ProductId = info.ProductId;
            if (!string.IsNullOrEmpty(info.Price))
                Price = info.Price;
            if (info.PriceAmount > 0d)
                PriceAmount = info.PriceAmount;
            if (!string.IsNullOrEmpty(info.CurrencyCode))
                CurrencyCode = info.CurrencyCode;
            if (!string.IsNullOrEmpty(info.OriginalJson))
                OriginalJson = info.OriginalJson;
            if (info.Type != ProductType.None)
                Type = info.Type;
        }
    }
}
