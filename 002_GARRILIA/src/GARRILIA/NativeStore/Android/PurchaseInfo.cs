/*
 * Represents a single store purchase, linked by `ProdInfo` to the shared `ProductInfo` in the
 * service's `products` dictionary. A purchase can be built four ways: from a bare product id, from
 * a Java purchase object, from a `PlayerPrefs` data string or from consume arguments. The `Update`
 * overloads then merge in validator results, the cached flag or another `PurchaseInfo`.
 * `GetSaveData` and the data-string constructor are the two sides of the stored format
 * "pt:<token>|si:<subscription data>".
 */
using System;
using System.Collections.Generic;
using Valtanix.Native;
using Logger;
using UnityEngine;

namespace GARRILIA.NativeStore.Android
{
    public class PurchaseInfo : IAndroidPurchaseArgs
    {
        #region Constants

        private const string KEY_PURCHASE_TOKEN = "pt";
        private const string KEY_SUBSCRIPTION_INFO = "si";

        #endregion

        #region IPurchaseArgs Implementation

        public IProductInfo ProductInfo => ProdInfo;
        /// <summary>
        /// `error: true` makes any use of this property a compile error. The product id is read
        /// through `ProductInfo.ProductId`.
        /// </summary>
        [Obsolete("Now contained in the ProductInfo property.", true)]
        public string ProductId { get; }
        public string PurchaseToken { get; private set; }
        public bool Restored { get; private set; }
        public string BaseCost { get; private set; }
        public bool Sandboxed { get; private set; }
        public string OriginalJson { get; private set; }
        public string Signature { get; private set; }
        public bool Consumed { get; internal set; }
        public ISubscriptionInfo SubscriptionInfo => SubInfo;

        #endregion

        #region Properties

        internal ProductInfo ProdInfo { get; set; }
        internal SubscriptionInfo SubInfo { get; set; }
        /// <summary>
        /// True when this purchase came from, or was matched against, `PlayerPrefs` data rather
        /// than only from the store.
        /// </summary>
        internal bool Cached { get; private set; }

        #endregion

        #region Constructors

        public PurchaseInfo(INativeStoreService service, string productId)
        {
            Update(productId, service);
        }

        public PurchaseInfo(INativeStoreService service, AndroidJavaObject javaObject)
        {
            PurchaseToken = javaObject.Get<string>("purchaseToken");
            Restored = javaObject.Get<bool>("restored");
            OriginalJson = javaObject.Get<string>("originalJson");
            Signature = javaObject.Get<string>("signature");
            Update(javaObject.Get<string>("productId"), service);
        }

        internal PurchaseInfo(INativeStoreService service, string productId, string dataString)
        {
            // Each "|"-separated item is split at the first ':' only, so a value may contain
            // colons. Items with no ':' are dropped, and a repeated key keeps its last value.
            var items = dataString.Split('|');
            var data = new Dictionary<string, string>();
            foreach (var item in items)
            {
                var pair = item.Split(new[] { ':' }, 2);
                if (pair.Length == 2)
                    data[pair[0]] = pair[1];
            }
            Cached = true;
            if (data.ContainsKey(KEY_PURCHASE_TOKEN))
                PurchaseToken = data[KEY_PURCHASE_TOKEN];
            if (data.ContainsKey(KEY_SUBSCRIPTION_INFO))
                SubInfo = new SubscriptionInfo(data[KEY_SUBSCRIPTION_INFO]);
            Update(productId, service);
        }

        internal PurchaseInfo(INativeStoreService service, ConsumeArgs args)
        {
            PurchaseToken = args.PurchaseToken;
            Update(args.ProductId, service);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// A null `args` only passes null on to an existing `SubInfo`; `BaseCost` and `Sandboxed`
        /// are left as they are. When `online` is false, `BaseCost` and `Sandboxed` are kept, and
        /// only the subscription data is merged, with the flag passed through.
        /// </summary>
        internal void Update(PurchaseValidatorArgs args, bool online = true)
        {
            if (args == null)
            {
                if (SubInfo != null)
                    SubInfo.Update(null, online);
                return;
            }
            if (online)
            {
                BaseCost = args.BaseCost;
                Sandboxed = args.Sandboxed;
            }
            if (args.Subscription != null)
            {
                if (SubInfo == null)
                    SubInfo = new SubscriptionInfo(args.Subscription, online);
                else
                    SubInfo.Update(args.Subscription, online);
            }
        }

        internal void Update(bool cached)
        {
            Cached = cached;
        }

        /// <summary>
        /// This merge favours values that are already known. Strings are replaced only by non-empty
        /// ones. The `Restored`, `Sandboxed`, `Consumed` and `Cached` flags are ORed, so once one
        /// is true, a merge never clears it. Product and subscription info are merged into the
        /// existing objects, or adopted when this purchase has none.
        /// </summary>
        internal virtual void Update(PurchaseInfo info)
        {
            if (info.ProdInfo != null)
            {
                if (ProdInfo != null)
                    ProdInfo.Update(info.ProdInfo);
                else
                    ProdInfo = info.ProdInfo;
            }
            if (!string.IsNullOrEmpty(info.PurchaseToken))
                PurchaseToken = info.PurchaseToken;
            Restored = Restored || info.Restored;
            if (!string.IsNullOrEmpty(info.BaseCost))
                BaseCost = info.BaseCost;
            Sandboxed = Sandboxed || info.Sandboxed;
            if (!string.IsNullOrEmpty(info.OriginalJson))
                OriginalJson = info.OriginalJson;
            if (!string.IsNullOrEmpty(info.Signature))
                Signature = info.Signature;
            Consumed = Consumed || info.Consumed;
            if (info.SubInfo != null)
            {
                if (SubInfo != null)
                    SubInfo.Update(info.SubInfo, true);
                else
                    SubInfo = info.SubInfo;
            }
            Cached = Cached || info.Cached;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Looks up the shared product entry, adding a new `Consumable` `ProductInfo` to the
        /// service when the id is new. If `service` is not a `NativeStoreService`, `ProdInfo` ends
        /// up null.
        /// </summary>
        void Update(string productId, INativeStoreService service)
        {
            ProductInfo pInfo = null;
            var storeService = service as NativeStoreService;
            if (storeService != null && !storeService.products.TryGetValue(productId, out pInfo))
            {
                pInfo = new ProductInfo(productId);
                storeService.products.Add(productId, pInfo);
            }
            ProdInfo = pInfo;
        }

        /// <summary>
        /// Needs a non-null `SubInfo`, which `SaveSubscriptions` checks before calling it. Example
        /// output: "pt:abc|si:&lt;SubInfo.GetDataString()&gt;".
        /// </summary>
        internal string GetSaveData()
        {
            var list = new List<string>
            {
                string.Format("{0}:{1}", KEY_PURCHASE_TOKEN, PurchaseToken),
                string.Format("{0}:{1}", KEY_SUBSCRIPTION_INFO, SubInfo.GetDataString()),
            };
            return string.Join("|", list);
        }

        #endregion
    }
}
