/*
 * Connects a Unity game to a Java store plugin. Public calls go to a Java singleton through
 * `AndroidJavaObject`, and results come back through the internal `On...` methods, which only
 * raise the matching C# events. Product data is kept in `products`, keyed by product id, and
 * purchases are kept in `purchases`, keyed by purchase token; `PurchaseInfo` adds an entry to
 * `products` whenever it meets an unknown id. A subclass must call `CreateJavaObject` before
 * anything that uses `javaObject`. `SetupProductIds` should run before `QueryInventory` and
 * `RestoreCachedSubscriptions`, because they read `productIds` and the subscription entries in
 * `products`. Active subscriptions are written to `PlayerPrefs` under SHA-1 hashed keys and read
 * back from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtanix.Native;
using Logger;
using UnityEngine;

namespace GARRILIA.NativeStore.Android
{
    public abstract class NativeStoreService : INativeStoreService
    {
        #region Constants

        internal const string PLIST_KEY_VERIFICATION_ON = "PM_PUVER_ON";
        internal const string PLIST_VALUE_FALSE = "FALSE";

        /// <summary>
        /// The template holds the per-subscription entry, keyed by the hash of "ANDSUB_" plus the
        /// product id. The fixed key holds the index: a "|"-joined list of hashes of the bare
        /// product ids.
        /// </summary>
        private const string SUBSCRIPTION_STORAGE_TEMPLATE = "ANDSUB_{0}";
        private const string SUBSCRIPTION_STORAGE_KEY = "ANDSUBS";

        #endregion

        #region Events

        public event Action WillInitialize;
        public event Action InitializationSucceeded;
        public event Action InitializationFailed;
        public event Action WillDeinitialize;
        public event Action Deinitialized;
        public event Action InitPurchasesSucceeded;
        public event Action InitPurchasesFailed;
        public event Action QueryInventorySucceeded;
        public event Action QueryInventoryFailed;
        public event Action RestorePurchasesStarted;
        public event Action RestorePurchasesSucceeded;
        public event Action RestorePurchasesFailed;
        public event Action<IPurchaseArgs> PurchaseSucceeded;
        public event Action<string> PurchaseFailed;
        public event Action<IPurchaseArgs> ConsumeSucceeded;
        public event Action<string> ConsumeFailed;
        public event Action<IPurchaseArgs> SubscriptionStarted;
        public event Action<string> SubscriptionEnded;

        #endregion

        #region Properties

        public int ProductCount => products.Count;

        /// <summary>
        /// This is not cached. Each read makes a fresh JNI call, so it throws while `javaObject` is
        /// null.
        /// </summary>
        public bool IsOperationInProgress => javaObject.Call<bool>("isOperationInProgress");

        public bool IsInitialized { get; internal set; }

        #endregion

        #region Fields

        /// <summary>
        /// The ids sent to Java by `QueryInventory`. `SetupProductIds` replaces this list as a
        /// whole.
        /// </summary>
        internal readonly List<string> productIds = new List<string>();
        /// <summary>
        /// Keyed by product id. The `ProductInfo` objects are shared with `PurchaseInfo.ProdInfo`,
        /// so a type change made here shows in every purchase of that product.
        /// </summary>
        internal readonly Dictionary<string, ProductInfo> products = new Dictionary<string, ProductInfo>();
        /// <summary>
        /// Keyed by purchase token, as `LoadSubscriptions` shows, so one product can hold several
        /// entries here.
        /// </summary>
        internal readonly Dictionary<string, PurchaseInfo> purchases = new Dictionary<string, PurchaseInfo>();

        /// <summary>
        /// Read from the Java class's static `UNITY_GAME_OBJECT` field in `CreateJavaObject`.
        /// </summary>
        internal string gameObjectName;
        internal INativeStoreComponent component;
        internal AndroidJavaObject javaObject;

        #endregion

        #region INativeStoreService Implementation

        /// <summary>
        /// The base version only logs and raises `WillInitialize`. Creating the Java object and
        /// setting `IsInitialized` is left to the subclass.
        /// </summary>
        public virtual void Initialize()
        {
            Log.InfoFormat("{0}::Initialize", GetType().Name);
            if(WillInitialize != null) WillInitialize();
        }

        /// <summary>
        /// Takes the plugin's singleton through its static `getInstance()` and stores it in
        /// `javaObject`, which every later Java call goes through.
        /// </summary>
        protected void CreateJavaObject(string javaClassName)
        {
            Log.InfoFormat("{0}::CreateJavaObject", GetType().Name);
            var javaClass = new AndroidJavaClass(javaClassName);
            javaObject = javaClass.CallStatic<AndroidJavaObject>("getInstance");
            gameObjectName = javaClass.GetStatic<string>("UNITY_GAME_OBJECT");
        }

        public virtual void Deinitialize()
        {
            Log.InfoFormat("{0}::Deinitialize", GetType().Name);
            if (WillDeinitialize != null) WillDeinitialize();
            // The Java side is told to release itself before the local reference is disposed.
            // After the null assignment, any further Java call needs `CreateJavaObject` to run
            // again.
            javaObject.Call("destroy");
            javaObject.Dispose();
            javaObject = null;
            IsInitialized = false;
        }

        /// <summary>
        /// JNI cannot take a C# `string[]` directly here. The method builds a Java `String[]` with
        /// `java.lang.reflect.Array.newInstance`, then fills it slot by slot. An empty `productIds`
        /// sends an empty array.
        /// </summary>
        public void QueryInventory()
        {
            using (var arrayClass = new AndroidJavaClass("java.lang.reflect.Array"))
            using (var stringClass = new AndroidJavaClass("java.lang.String"))
            using (var stringArray = arrayClass.CallStatic<AndroidJavaObject>("newInstance",
                stringClass, productIds.Count))
            {
                // Each Java string is disposed right after `Array.set` has stored it, so only the
                // array keeps a reference, and local references do not pile up for long lists.
                for (var i = 0; i < productIds.Count; i++)
                    using (var id = new AndroidJavaObject("java.lang.String", productIds[i]))
                        arrayClass.CallStatic("set", stringArray, i, id);
                javaObject.Call("queryInventory", stringArray);
            }
        }

        public void RestorePurchases()
        {
            RestorePurchases(true);
        }

        public void RestorePurchases(bool shouldConsume)
        {
            Log.InfoFormat("{0}::RestorePurchases", GetType().Name);
            // Ignore parameter on Android - consumables should not be auto-consumed by our wrapper
            javaObject.Call("queryPurchases");
        }

        /// <summary>
        /// Reads only from `PlayerPrefs`, with no store query, so it works only for subscriptions
        /// saved earlier by `SaveSubscriptions`.
        /// </summary>
        public void RestoreCachedSubscriptions()
        {
            LoadSubscriptions();
        }

        public void Purchase(string productId)
        {
            Log.InfoFormat("{0}::Purchase", GetType().Name);
            javaObject.Call("purchase", productId);
        }

        public bool IsPurchased(string productId)
        {
            return purchases.Values.Any(p => p.ProductInfo.ProductId.Equals(productId));
        }

        /// <summary>
        /// Does nothing for unknown or non-consumable ids.
        /// </summary>
        public void Consume(string productId)
        {
            Log.InfoFormat("{0}::Consume", GetType().Name);
            ProductInfo prod;
            if (!products.TryGetValue(productId, out prod)) return;
            if (prod.Type != ProductType.Consumable) return;
            var purchase = purchases.Values.FirstOrDefault(p => p.ProductInfo.ProductId.Equals(productId) && !p.Consumed);
            // If no unconsumed purchase is found, the Java side still gets a consume call, with an
            // empty token.
            var token = purchase != null ? purchase.PurchaseToken : "";
            javaObject.Call("consume", productId, token);
        }

        public void ConsumeAll()
        {
            Log.InfoFormat("{0}::ConsumeAll", GetType().Name);
            // This is lazy LINQ, so the filter is checked again as the loop runs. Each unconsumed
            // consumable gets its own Java consume call.
            var consumables = purchases.Values.Where(p => p.ProductInfo.Type == ProductType.Consumable && !p.Consumed);
            foreach (var item in consumables)
                javaObject.Call("consume", item.ProductInfo.ProductId, item.PurchaseToken);
        }

        /// <summary>
        /// `ids` replaces `productIds`. The other two lists only set types in `products`: an
        /// existing entry is retyped and a missing one is created. An id that is in `ids` alone is
        /// not added to `products` here; it shows up as `Consumable` once a `PurchaseInfo` meets
        /// it. A null list is treated as empty.
        /// </summary>
        public void SetupProductIds(IEnumerable<string> ids, IEnumerable<string> nonconsumables,
            IEnumerable<string> subscriptions)
        {
            productIds.Clear();
            productIds.AddRange(ids);
            foreach (var id in nonconsumables ?? Enumerable.Empty<string>())
            {
                if (products.ContainsKey(id))
                    products[id].Update(ProductType.Nonconsumable);
                else
                    products[id] = new ProductInfo(id, ProductType.Nonconsumable);
            }
            foreach (var id in subscriptions ?? Enumerable.Empty<string>())
            {
                if (products.ContainsKey(id))
                    products[id].Update(ProductType.Subscription);
                else
                    products[id] = new ProductInfo(id, ProductType.Subscription);
            }
        }

        public bool IsConsumable(string productId)
        {
            Log.InfoFormat("{0}::IsConsumable", GetType().Name);
            ProductInfo prod;
            return products.TryGetValue(productId, out prod) && prod.Type == ProductType.Consumable;
        }

        public bool TryGetProductInfo(string productId, out IProductInfo productInfo)
        {
            Log.InfoFormat("{0}::TryGetProductInfo", GetType().Name);
            ProductInfo info;
            if (products.TryGetValue(productId, out info))
            {
                productInfo = info;
                return true;
            }
            productInfo = null;
            return false;
        }

        public bool TryGetPrice(string productId, out string price)
        {
            Log.InfoFormat("{0}::TryGetPrice", GetType().Name);
            ProductInfo info;
            if (products.TryGetValue(productId, out info))
            {
                price = info.Price;
                return true;
            }
            price = null;
            return false;
        }

        public bool TryGetPriceAmount(string productId, out string amount)
        {
            Log.InfoFormat("{0}::TryGetPriceAmount", GetType().Name);
            ProductInfo info;
            if (products.TryGetValue(productId, out info))
            {
                // `"{0:F}"` gives two decimals in the current culture, for example 4.99 → "4.99"
                // and 5 → "5.00". A product never filled from Java gives "0.00".
                amount = string.Format("{0:F}", info.PriceAmount);
                return true;
            }
            amount = null;
            return false;
        }

        public bool TryGetCurrencyCode(string productId, out string code)
        {
            Log.InfoFormat("{0}::TryGetCurrencyCode", GetType().Name);
            ProductInfo info;
            if (products.TryGetValue(productId, out info))
            {
                code = info.CurrencyCode;
                return true;
            }
            code = null;
            return false;
        }

        public IEnumerable<IPurchaseArgs> GetPurchases(string productId)
        {
            // Purchases whose `ProductInfo` is null are skipped rather than dereferenced.
            return purchases.Values.Where(pi => pi.ProductInfo != null && pi.ProductInfo.ProductId.Equals(productId));
        }

        public bool TryGetProductJson(string productId, out string jsonString)
        {
            Log.InfoFormat("{0}::TryGetProductJson", GetType().Name);
            ProductInfo info;
            // A product that is known but has null or empty JSON counts as not found.
            if (products.TryGetValue(productId, out info) && !string.IsNullOrEmpty(info.OriginalJson))
            {
                jsonString = info.OriginalJson;
                return true;
            }
            jsonString = null;
            return false;
        }

        #endregion

        #region Subscription Storage

        /// <summary>
        /// Only subscriptions with non-null, active `SubInfo` are written. The index at
        /// `SUBSCRIPTION_STORAGE_KEY` is rewritten each time, so an inactive subscription drops out
        /// of it even though its old entry stays in `PlayerPrefs`.
        /// </summary>
        internal void SaveSubscriptions()
        {
            var subs = purchases.Values.Where(p => p.ProdInfo.Type == ProductType.Subscription && p.SubInfo != null && p.SubInfo.Active);
            var keys = new List<string>();
            foreach (var sub in subs)
            {
                var hashkey = Sha1Sum(string.Format(SUBSCRIPTION_STORAGE_TEMPLATE, sub.ProdInfo.ProductId));
                var value = sub.GetSaveData();
                UnityEngine.PlayerPrefs.SetString(hashkey, value);
                // The index stores the hash of the bare product id, not of the entry key.
                // `LoadSubscriptions` matches it by hashing `prod.ProductId` in the same way.
                keys.Add(Sha1Sum(sub.ProdInfo.ProductId));
                Log.InfoFormat("{0}::SaveSubscriptions key: {1}\nvalue: {2}", GetType().Name, hashkey, value);
            }
            var subsString = String.Join("|", keys);
            UnityEngine.PlayerPrefs.SetString(SUBSCRIPTION_STORAGE_KEY, subsString);
            // Forces a write to disk, so the data does not depend on Unity flushing it at a normal
            // quit.
            UnityEngine.PlayerPrefs.Save();
            Log.InfoFormat("{0}::SaveSubscriptions subsString: {1}", GetType().Name, subsString);
        }

        /// <summary>
        /// Only products already typed as `Subscription` in `products` are checked, so
        /// `SetupProductIds` must have marked them first. A product is restored only if its hash is
        /// in the index, its entry exists and the decoded token is non-empty.
        /// </summary>
        private void LoadSubscriptions()
        {
            if (!UnityEngine.PlayerPrefs.HasKey(SUBSCRIPTION_STORAGE_KEY)) return;
            var subsString = UnityEngine.PlayerPrefs.GetString(SUBSCRIPTION_STORAGE_KEY);
            Log.InfoFormat("{0}::LoadSubscriptions subsString: {1}", GetType().Name, subsString);
            var hash = subsString.Split('|');
            foreach (var prod in products.Values.Where(p => p.Type == ProductType.Subscription))
            {
                if (!hash.Contains(Sha1Sum(prod.ProductId))) continue;
                var hashkey = Sha1Sum(string.Format(SUBSCRIPTION_STORAGE_TEMPLATE, prod.ProductId));
                if (!UnityEngine.PlayerPrefs.HasKey(hashkey)) continue;
                var data = UnityEngine.PlayerPrefs.GetString(hashkey);
                // Built through the cached-data constructor, which sets `Cached` to true and links
                // `ProdInfo` to the shared product entry.
                var sub = new PurchaseInfo(this, prod.ProductId, data);
                Log.InfoFormat("{0}::LoadSubscriptions key: {1}\nvalue: {2}", GetType().Name, hashkey, data);
                if (string.IsNullOrEmpty(sub.PurchaseToken))
                    continue;
                // A token that is not yet present is added, and `SubscriptionEnded` fires if the
                // cached data shows no active subscription. A token that is already present only
                // gets `Cached` set, and the live data stays as it is.
                if (!purchases.ContainsKey(sub.PurchaseToken))
                {
                    purchases[sub.PurchaseToken] = sub;
                    if ((sub.SubInfo == null || !sub.SubInfo.Active) && SubscriptionEnded != null)
                        SubscriptionEnded(prod.ProductId);
                }
                else
                {
                    purchases[sub.PurchaseToken].Update(true);
                }
            }
        }

        /// <summary>
        /// Returns the SHA-1 of the UTF-8 bytes as 40 upper-case hex characters. `BitConverter`
        /// gives "AB-CD-..." and the dashes are removed.
        /// </summary>
        private string Sha1Sum(string data)
        {
            using (var hasher = System.Security.Cryptography.SHA1.Create())
                return BitConverter.ToString(hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data))).Replace("-", string.Empty);
        }

        #endregion

        #region Native Callbacks

        /// <summary>
        /// These callbacks only raise the events when handlers are attached. They keep no state of
        /// their own.
        /// </summary>
        internal void OnWillInitialize()
        {
            if (WillInitialize != null) WillInitialize();
        }

        internal void OnInitializationSucceeded()
        {
            if (InitializationSucceeded != null) InitializationSucceeded();
        }

        internal void OnInitializationFailed()
        {
            if (InitializationFailed != null) InitializationFailed();
        }

        internal void OnWillDeinitialize()
        {
            if (WillDeinitialize != null) WillDeinitialize();
        }

        internal void OnDeinitialized()
        {
            if (Deinitialized != null) Deinitialized();
        }

        internal void OnInitPurchasesSucceeded()
        {
            if (InitPurchasesSucceeded != null) InitPurchasesSucceeded();
        }

        internal void OnInitPurchasesFailed()
        {
            if (InitPurchasesFailed != null) InitPurchasesFailed();
        }

        internal void OnQueryInventorySucceeded()
        {
            if (QueryInventorySucceeded != null) QueryInventorySucceeded();
        }

        internal void OnQueryInventoryFailed()
        {
            if (QueryInventoryFailed != null) QueryInventoryFailed();
        }

        internal void OnRestorePurchasesStarted()
        {
            if (RestorePurchasesStarted != null) RestorePurchasesStarted();
        }

        internal void OnRestorePurchasesSucceeded()
        {
            if (RestorePurchasesSucceeded != null) RestorePurchasesSucceeded();
        }

        internal void OnRestorePurchasesFailed()
        {
            if (RestorePurchasesFailed != null) RestorePurchasesFailed();
        }

        internal void OnPurchaseSucceeded(IPurchaseArgs args)
        {
            if (PurchaseSucceeded != null) PurchaseSucceeded(args);
        }

        internal void OnPurchaseFailed(string id)
        {
            if (PurchaseFailed != null) PurchaseFailed(id);
        }

        internal void OnConsumeSucceeded(IPurchaseArgs args)
        {
            if (ConsumeSucceeded != null) ConsumeSucceeded(args);
        }

        internal void OnConsumeFailed(string id)
        {
            if (ConsumeFailed != null) ConsumeFailed(id);
        }

        internal void OnSubscriptionStarted(IPurchaseArgs args)
        {
            if (SubscriptionStarted != null) SubscriptionStarted(args);
        }

        internal void OnSubscriptionEnded(string id)
        {
            if (SubscriptionEnded != null) SubscriptionEnded(id);
        }

        #endregion
    }
}
