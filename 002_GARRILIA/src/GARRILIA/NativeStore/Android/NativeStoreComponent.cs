/*
 * Connects an Android billing layer to a NativeStoreService: each string-taking handler fetches
 * event data from Service.javaObject, creates or updates entries in the service's purchases
 * dictionary (keyed by purchase token) or products dictionary (keyed by product id), and then
 * reports the outcome to the service. When validation is enabled, purchases pass through the
 * validator created in Awake. Its success and failure events come back to the handlers below,
 * which track subscription state changes. Active subscriptions are revalidated an hour later.
 * Service must be assigned before any handler runs, and OnDestroy detaches the component from it.
 */
using System;
using System.Collections;
using UnityEngine;
using Valtanix.Native;
using Logger;

namespace GARRILIA.NativeStore.Android
{
    /// <summary>
    /// TPurchaseInfo needs a public constructor taking (NativeStoreService, AndroidJavaObject),
    /// because Activator.CreateInstance passes exactly those two arguments and fails at runtime
    /// otherwise. TValidator needs a parameterless constructor for Awake. No string-taking handler
    /// is called inside this class, so their names must match whatever invokes them by name.
    /// </summary>
    class NativeStoreComponent<TValidator, TPurchaseInfo> : MonoBehaviour, INativeStoreComponent
        where TValidator : PurchaseValidator, new()
        where TPurchaseInfo : PurchaseInfo
    {
        /// <summary>
        /// Created in Awake and cleared in OnDestroy; every validation result reaches this class
        /// only through its six events.
        /// </summary>
        TValidator validator;

        /// <summary>
        /// Only the setter is public; every handler dereferences Service, so it must be set before
        /// the first event arrives.
        /// </summary>
        public NativeStoreService Service { private get; set; }

        private void Awake()
        {
            Log.InfoFormat("{0}::Awake", this.GetType().Name);

            // The events are wired here, right after creation, so results of any validation
            // started later in this component come back to these handlers; the three failure
            // events also carry an online flag.
            validator = new TValidator();
            validator.ValidatePurchaseSucceeded += OnValidatePurchaseSucceeded;
            validator.ValidateSubscriptionSucceeded += OnValidateSubscriptionSucceeded;
            validator.RevalidateSubscriptionSucceeded += OnRevalidateSubscriptionSucceeded;
            validator.ValidatePurchaseFailed += OnValidatePurchaseFailed;
            validator.ValidateSubscriptionFailed += OnValidateSubscriptionFailed;
            validator.RevalidateSubscriptionFailed += OnRevalidateSubscriptionFailed;
        }

        private void OnDestroy()
        {
            Log.InfoFormat("{0}::OnDestroy", this.GetType().Name);

            // Service.OnDeinitialized runs before the service's back-reference to this component
            // is cleared; after that both sides drop each other.
            validator = null;
            Service.OnDeinitialized();
            Service.component = null;
            Service = null;
        }

        private void OnInitializeSucceeded(string message)
        {
            Log.InfoFormat("{0}::OnInitializeSucceeded", this.GetType().Name);

            // The flag is set before notifying, so listeners reading IsInitialized during the
            // callback see the new state.
            Service.IsInitialized = true;
            Service.OnInitializationSucceeded();
        }

        private void OnInitializeFailed(string message)
        {
            Log.InfoFormat("{0}::OnInitializeFailed", this.GetType().Name);

            Service.IsInitialized = false;
            Service.OnInitializationFailed();
        }

        private void OnPurchaseSucceeded(string message)
        {
            Log.InfoFormat("{0}::OnPurchaseSucceeded", this.GetType().Name);
            // getEventArgs turns the message into a Java object, and the using block releases that
            // Java reference once the handler finishes.
            using (var eventArgs = Service.javaObject.Call<AndroidJavaObject>("getEventArgs", message))
            {
                // The purchase is stored under its token before validation starts, because the
                // validator callbacks find it again by args.PurchaseToken; a repeated token
                // replaces the earlier entry.
                var purchase = (TPurchaseInfo)Activator.CreateInstance(typeof(TPurchaseInfo), Service, eventArgs);
                Service.purchases[purchase.PurchaseToken] = purchase;

                Log.InfoFormat("productId: {0} purchaseToken: {1} restored: {2}", purchase.ProdInfo.ProductId,
                    purchase.PurchaseToken, purchase.Restored);

                // Validation stays on unless the parameter is "FALSE" ignoring case: "false" or
                // "False" turn it off, while "0" or "no" leave it on.
                if (PluginManager.GetParameter("PM_PUVER_ON").ToUpper() != "FALSE")
                {
                    validator.ValidatePurchase(purchase, false);
                }
                else
                {
                    // With validation off, success is reported at once; a subscription also gets
                    // OnSubscriptionStarted straight after.
                    Service.OnPurchaseSucceeded(purchase);

                    if (purchase.ProdInfo.Type == ProductType.Subscription)
                    {
                        Service.OnSubscriptionStarted(purchase);
                    }
                }
            }
        }

        /// <summary>
        /// Cancelled, already-owned and failed purchases all reach the service as OnPurchaseFailed
        /// with only the product id, so the service cannot tell them apart.
        /// </summary>
        private void OnPurchaseCancelled(string message)
        {
            Log.InfoFormat("{0}::OnPurchaseCancelled", this.GetType().Name);
            using (var eventArgs = Service.javaObject.Call<AndroidJavaObject>("getEventArgs", message))
            {
                var productId = eventArgs.Get<string>("productId");
                Log.InfoFormat("productId: {0}", productId);
                Service.OnPurchaseFailed(productId);
            }
        }

        private void OnPurchaseOwned(string message)
        {
            Log.InfoFormat("{0}::OnPurchaseOwned", this.GetType().Name);
            using (var eventArgs = Service.javaObject.Call<AndroidJavaObject>("getEventArgs", message))
            {
                var productId = eventArgs.Get<string>("productId");
                Log.InfoFormat("productId: {0}", productId);
                Service.OnPurchaseFailed(productId);
            }
        }

        private void OnPurchaseFailed(string message)
        {
            Log.InfoFormat("{0}::OnPurchaseFailed", this.GetType().Name);
            using (var eventArgs = Service.javaObject.Call<AndroidJavaObject>("getEventArgs", message))
            {
                var productId = eventArgs.Get<string>("productId");
                Log.InfoFormat("productId: {0}", productId);
                Service.OnPurchaseFailed(productId);
            }
        }

        private void OnConsumeSucceeded(string message)
        {
            Log.InfoFormat("{0}::OnConsumeSucceeded", this.GetType().Name);
            using (var e = Service.javaObject.Call<AndroidJavaObject>("getEventArgs", message))
            {
                var args = new ConsumeArgs(e);

                PurchaseInfo purchase;
                // A consume event may carry a token this component has not seen; a new
                // PurchaseInfo is then built from the consume data.
                if (!Service.purchases.TryGetValue(args.PurchaseToken, out purchase))
                {
                    purchase = new PurchaseInfo(Service, args);
                    // The new entry is cached only when the token is non-empty.
                    if (!string.IsNullOrEmpty(args.PurchaseToken))
                        Service.purchases[args.PurchaseToken] = purchase;
                }
                // Consumed is set on either the stored entry or the new one before the service is
                // notified.
                purchase.Consumed = true;
                Service.OnConsumeSucceeded(purchase);
            }
        }

        private void OnConsumeFailed(string message)
        {
            Log.InfoFormat("{0}::OnConsumeFailed", this.GetType().Name);
            using (var e = Service.javaObject.Call<AndroidJavaObject>("getEventArgs", message))
            {
                var args = new ConsumeArgs(e);
                Service.OnConsumeFailed(args.ProductId);
            }
        }

        private void OnQueryInventorySucceeded(string message)
        {
            Log.InfoFormat("{0}::OnQueryInventorySucceeded", this.GetType().Name);
            // The inventory list is fetched only after success and read by index; each element is
            // released after use.
            using (AndroidJavaObject inventory = Service.javaObject.Call<AndroidJavaObject>("getInventory"))
            {
                int size = inventory.Call<int>("size");
                Log.InfoFormat("{0}::OnQueryInventorySucceeded received {1} entries", this.GetType().Name, size);
                for (int i = 0; i < size; i++)
                {
                    using (var item = inventory.Call<AndroidJavaObject>("get", i))
                    {
                        var productId = item.Get<string>("productId");
                        // A known product is updated in place, so the object already in the
                        // dictionary stays the same instance; only unknown ids get a new
                        // ProductInfo.
                        if (Service.products.ContainsKey(productId))
                        {
                            Service.products[productId].Update(item);
                        }
                        else
                        {
                            Service.products[productId] = new ProductInfo(item);
                        }
                    }
                }
                Service.OnQueryInventorySucceeded();
            }
        }

        private void OnQueryInventoryFailed(string message)
        {
            Log.InfoFormat("{0}::OnQueryInventoryFailed", this.GetType().Name);
            Service.OnQueryInventoryFailed();
        }

        private void OnQueryPurchasesStarted(string message)
        {
            Log.InfoFormat("{0}::OnQueryPurchasesStarted", this.GetType().Name);
            Service.OnRestorePurchasesStarted();
        }

        private void OnQueryPurchasesSucceeded(string message)
        {
            Log.InfoFormat("{0}::OnQueryPurchasesSucceeded", this.GetType().Name);
            using (AndroidJavaObject purchases = Service.javaObject.Call<AndroidJavaObject>("getPurchases"))
            {
                int size = purchases.Call<int>("size");
                Log.InfoFormat("{0}::OnQueryPurchasesSucceeded Retrieved {1} purchases", this.GetType().Name, size);
                for (int i = 0; i < size; i++)
                {
                    using (var item = purchases.Call<AndroidJavaObject>("get", i))
                    {
                        // A fresh object is built for each queried purchase. When the token is
                        // already stored, the stored entry takes its data through Update. The
                        // fresh object is still the one logged and passed to the validator, and
                        // later callbacks look up the stored entry by token.
                        var purchase = (TPurchaseInfo)Activator.CreateInstance(typeof(TPurchaseInfo), Service, item);
                        if (Service.purchases.ContainsKey(purchase.PurchaseToken))
                        {
                            Service.purchases[purchase.PurchaseToken].Update(purchase);
                        }
                        else
                        {
                            Service.purchases[purchase.PurchaseToken] = purchase;
                        }

                        Log.InfoFormat("productId: {0,-30} purchaseToken: {1} restored: {2}", purchase.ProdInfo.ProductId,
                            purchase.PurchaseToken, purchase.Restored);

                        if (PluginManager.GetParameter("PM_PUVER_ON").ToUpper() != "FALSE")
                        {
                            validator.ValidatePurchase(purchase, false);
                        }
                        else
                        {
                            // Without validation, restored purchases are stored silently and only
                            // non-restored ones are reported as new successes.
                            if (!purchase.Restored)
                            {
                                Service.OnPurchaseSucceeded(purchase);
                                if (purchase.ProdInfo.Type == ProductType.Subscription)
                                {
                                    Service.OnSubscriptionStarted(purchase);
                                }
                            }
                        }
                    }
                }
            }
            // Runs once after the loop and after the Java list is released, including when the
            // list is empty.
            Service.OnRestorePurchasesSucceeded();
        }

        private void OnQueryPurchasesFailed(string message)
        {
            Log.InfoFormat("{0}::OnQueryPurchasesFailed", this.GetType().Name);
            Service.OnRestorePurchasesFailed();
        }

        private void OnValidatePurchaseSucceeded(PurchaseValidatorArgs args)
        {
            // Lookup is by the token the validator echoes back in args.
            var purchase = Service.purchases[args.PurchaseToken];
            if (purchase != null)
            {
                Log.InfoFormat("{0}::OnValidatePurchaseSucceeded productId={1}", this.GetType().Name, purchase.ProdInfo.ProductId);
                // The second argument is true here; non-restored purchases are then reported as
                // successes.
                purchase.Update(args, true);
                if (!purchase.Restored)
                {
                    Service.OnPurchaseSucceeded(purchase);
                }
            }
            else
            {
                Log.InfoFormat("{0}::OnValidatePurchaseSucceeded Returned with unknown purchase token", this.GetType().Name);
            }
        }

        private void OnValidateSubscriptionSucceeded(PurchaseValidatorArgs args)
        {
            var purchase = Service.purchases[args.PurchaseToken];
            if (purchase != null)
            {
                Log.InfoFormat("{0}::OnValidateSubscriptionSucceeded productId={1}", this.GetType().Name, purchase.ProdInfo.ProductId);
                // The active state is captured before Update so that a change can be detected. For
                // example, inactive to active starts the subscription and schedules a
                // revalidation, active to inactive reports its end, and no change reports neither.
                var wasActive = (purchase.SubInfo != null && purchase.SubInfo.Active);
                purchase.Update(args, true);
                if (!purchase.Restored)
                {
                    Service.OnPurchaseSucceeded(purchase);
                }
                if (purchase.SubInfo.Active && !wasActive)
                {
                    if (!purchase.Restored)
                    {
                        // Restored subscriptions still get a revalidation scheduled but raise no
                        // start event.
                        Service.OnSubscriptionStarted(purchase);
                    }
                    // The coroutine runs on Core.MonoBehaviourHost, so its lifetime follows that
                    // host rather than this component.
                    Core.MonoBehaviourHost.StartCoroutine(RevalidateSubscription(purchase));
                }
                else if (wasActive && !purchase.SubInfo.Active)
                {
                    Service.OnSubscriptionEnded(purchase.ProdInfo.ProductId);
                }
                // Saved after every successful subscription validation, whether or not the state
                // changed.
                Service.SaveSubscriptions();
            }
            else
            {
                Log.InfoFormat("{0}::OnValidateSubscriptionSucceeded Returned with unknown purchase token", this.GetType().Name);
            }
        }

        private void OnRevalidateSubscriptionSucceeded(PurchaseValidatorArgs args)
        {
            var purchase = Service.purchases[args.PurchaseToken];
            if (purchase != null)
            {
                Log.InfoFormat("{0}::OnRevalidateSubscriptionSucceeded productId={1}", this.GetType().Name, purchase.ProdInfo.ProductId);
                var wasActive = (purchase.SubInfo != null && purchase.SubInfo.Active);
                purchase.Update(args, true);
                // Unlike the first validation, any active result reschedules a check, so an active
                // subscription is checked again every hour; Restored is not considered here.
                if (purchase.SubInfo.Active)
                {
                    if (!wasActive)
                    {
                        Service.OnSubscriptionStarted(purchase);
                    }
                    Core.MonoBehaviourHost.StartCoroutine(RevalidateSubscription(purchase));
                }
                else if (wasActive && !purchase.SubInfo.Active)
                {
                    Service.OnSubscriptionEnded(purchase.ProdInfo.ProductId);
                }
                Service.SaveSubscriptions();
            }
            else
            {
                Log.InfoFormat("{0}::OnRevalidateSubscriptionSucceeded Returned with unknown purchase token", this.GetType().Name);
            }
        }

        private void OnValidatePurchaseFailed(PurchaseValidatorArgs args, Boolean online)
        {
            var purchase = Service.purchases[args.PurchaseToken];
            if (purchase != null)
            {
                Log.InfoFormat("{0}::OnValidatePurchaseFailed productId={1} online={2}", this.GetType().Name, purchase.ProdInfo.ProductId, online);
                // An offline failure for a cached purchase is handled as a success through the
                // success handler. An online failure, or an uncached purchase, is reported as a
                // failed purchase.
                if (!online && purchase.Cached)
                {
                    OnValidatePurchaseSucceeded(args);
                }
                else
                {
                    Service.OnPurchaseFailed(purchase.ProdInfo.ProductId);
                }
            }
            else
            {
                Log.InfoFormat("{0}::OnValidatePurchaseFailed Returned with unknown purchase token", this.GetType().Name);
            }
        }

        private void OnValidateSubscriptionFailed(PurchaseValidatorArgs args, Boolean online)
        {
            var purchase = Service.purchases[args.PurchaseToken];
            if (purchase != null)
            {
                Log.InfoFormat("{0}::OnValidateSubscriptionFailed productId={1} online={2}", this.GetType().Name, purchase.ProdInfo.ProductId, online);
                // Same rule as purchases, but the offline fallback runs the subscription success
                // handler, which also tracks the subscription state.
                if (!online && purchase.Cached)
                {
                    OnValidateSubscriptionSucceeded(args);
                }
                else
                {
                    Service.OnPurchaseFailed(purchase.ProdInfo.ProductId);
                }
            }
            else
            {
                Log.InfoFormat("{0}::OnValidateSubscriptionFailed Returned with unknown purchase token", this.GetType().Name);
            }
        }

        private void OnRevalidateSubscriptionFailed(PurchaseValidatorArgs args, Boolean online)
        {
            var purchase = Service.purchases[args.PurchaseToken];
            if (purchase != null)
            {
                Log.InfoFormat("{0}::OnRevalidateSubscriptionFailed productId={1} online={2}", this.GetType().Name, purchase.ProdInfo.ProductId, online);
                var wasActive = (purchase.SubInfo != null && purchase.SubInfo.Active);
                // The online flag is passed to Update, where success handlers pass true; no
                // SaveSubscriptions call follows here.
                purchase.Update(args, online);
                // A revalidation is scheduled only on a change to active, so a subscription that
                // stays active after a failure gets no new hourly check from this path.
                if (purchase.SubInfo.Active && !wasActive)
                {
                    Service.OnSubscriptionStarted(purchase);
                    Core.MonoBehaviourHost.StartCoroutine(RevalidateSubscription(purchase));
                }
                else if (wasActive && !purchase.SubInfo.Active)
                {
                    Service.OnSubscriptionEnded(purchase.ProdInfo.ProductId);
                }
            }
            else
            {
                Log.InfoFormat("{0}::OnRevalidateSubscriptionFailed Returned with unknown purchase token", this.GetType().Name);
            }
        }

        /// <summary>
        /// Waits 3600 seconds of real time, which Time.timeScale does not affect, then validates
        /// again with true as the second argument, where the first validations pass false.
        /// </summary>
        private IEnumerator RevalidateSubscription(IPurchaseArgs args)
        {
            yield return new WaitForSecondsRealtime(3600);
            validator.ValidatePurchase(args, true);
        }
    }
}
