// Stand-in for the Java side of the SDK's Android billing plugin (com.garrilia.nativestore.NativeStore): it answers
// unpaid, so a purchase is cancelled and nothing is owned, unless a test sets Pays.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace JavaStandIns
{
    [JavaClass("com.garrilia.nativestore.NativeStore")]
    public class NativeStore
    {
        public static readonly string UNITY_GAME_OBJECT = "NativeStoreReceiver";
        /// <summary>Set only by a test: purchases are then paid for and owned.</summary>
        public static bool Pays { get; set; }

        const float ReplySeconds = 0.5f;
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
        static readonly StoreProduct[] catalogue = { new StoreProduct("noAdsIAP", "NONCONSUMABLE", "$1.99", 1.99, "USD") };
        static NativeStore instance;

        readonly List<StoreProduct> inventory = new List<StoreProduct>();
        readonly List<StorePurchase> owned = new List<StorePurchase>();
        readonly RSA signingKey = RSA.Create(2048);
        int replying;

        /// <summary>The first call connects to the store, which reports back on the next frame.</summary>
        public static NativeStore getInstance()
        {
            if (instance == null)
            {
                instance = new NativeStore();
                instance.Reply("OnInitializeSucceeded", "");
            }
            return instance;
        }

        public bool isOperationInProgress() { return replying > 0; }

        public void queryInventory(object[] productIds)
        {
            inventory.Clear();
            inventory.AddRange(catalogue.Where(p => productIds.Contains(p.productId)));
            Reply("OnQueryInventorySucceeded", "");
        }

        public JavaList getInventory() { return new JavaList(inventory); }

        public void queryPurchases()
        {
            Reply("OnQueryPurchasesStarted", "");
            Reply("OnQueryPurchasesSucceeded", "");
        }

        public JavaList getPurchases() { return new JavaList(owned.Select(p => p.Restored())); }

        public void purchase(string productId)
        {
            var args = new StorePurchase { productId = productId };
            if (!catalogue.Any(p => p.productId == productId)) Reply("OnPurchaseFailed", Json(args));
            else if (owned.Any(p => p.productId == productId)) Reply("OnPurchaseOwned", Json(args));
            else if (!Pays) Reply("OnPurchaseCancelled", Json(args));
            else
            {
                args.purchaseToken = Guid.NewGuid().ToString("N");
                args.originalJson = JsonSerializer.Serialize(new { orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16), productId, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), args.purchaseToken });
                args.signature = Convert.ToBase64String(signingKey.SignData(Encoding.UTF8.GetBytes(args.originalJson), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                owned.Add(args);
                Reply("OnPurchaseSucceeded", Json(args));
            }
        }

        public void consume(string productId, string purchaseToken)
        {
            var args = new StorePurchase { productId = productId, purchaseToken = purchaseToken };
            var bought = owned.FirstOrDefault(p => p.productId == productId && p.purchaseToken == purchaseToken);
            Reply(owned.Remove(bought) ? "OnConsumeSucceeded" : "OnConsumeFailed", Json(args));
        }

        public StorePurchase getEventArgs(string message) { return JsonSerializer.Deserialize<StorePurchase>(message, fields); }

        public void destroy()
        {
            if (instance == this) instance = null;
        }

        static string Json(StorePurchase args) { return JsonSerializer.Serialize(args, fields); }

        /// <summary>The store answers after a round trip of ReplySeconds.</summary>
        void Reply(string method, string message)
        {
            replying++;
            Engine.After(ReplySeconds, () =>
            {
                Engine.UnitySendMessage(UNITY_GAME_OBJECT, method, message);
                Engine.NextFrame(() => replying--);
            });
        }
    }

    public class StoreProduct
    {
        public string productId, type, price, currencyCode, originalJson;
        public double priceAmount;

        public StoreProduct(string productId, string type, string price, double priceAmount, string currencyCode)
        {
            this.productId = productId;
            this.type = type;
            this.price = price;
            this.priceAmount = priceAmount;
            this.currencyCode = currencyCode;
            originalJson = JsonSerializer.Serialize(new { productId, type, price, price_amount_micros = (long)(priceAmount * 1000000), price_currency_code = currencyCode });
        }
    }

    public class StorePurchase
    {
        public string productId, purchaseToken, originalJson, signature;
        public bool restored;

        public StorePurchase Restored() { return new StorePurchase { productId = productId, purchaseToken = purchaseToken, originalJson = originalJson, signature = signature, restored = true }; }
    }

    /// <summary>The java.util.List the plugin hands back.</summary>
    public class JavaList
    {
        readonly List<object> items;
        public JavaList(IEnumerable<object> items) { this.items = items.ToList(); }
        public int size() { return items.Count; }
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException here, where java.util.List
        /// throws IndexOutOfBoundsException.
        /// </summary>
        public object get(int index) { return items[index]; }
    }
}
