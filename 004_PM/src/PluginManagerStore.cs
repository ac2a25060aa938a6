/*
 * Wraps one AndroidNativeStoreService behind PluginManager.Store and passes its events on as this
 * class's own. InitInapps creates and subscribes the service on the first call; a successful start
 * leads to QueryProducts, and that query's outcome is reported as InitPurchasesSucceeded or
 * InitPurchasesFailed. Reset drops every subscriber and deinitialises the service, so the next
 * InitInapps starts from scratch.
 */
using System;
using GARRILIA.NativeStore.Android;
using Valtanix.Native;

public static partial class PluginManager
{
	public static readonly InappStore Store = new InappStore();

	/// <summary>
	/// The in-app store the game buys and restores through.
	/// </summary>
	public class InappStore
	{
		public event Action InitPurchasesSucceeded;
		public event Action InitPurchasesFailed;
		public event Action RestorePurchasesSucceeded;
		public event Action RestorePurchasesFailed;
		public event Action<string, IPurchaseArgs> PurchaseSucceeded;
		public event Action<string> PurchaseFailed;

		NativeStoreService service;
		string[] productIds;

		internal void Reset()
		{
			InitPurchasesSucceeded = null;
			InitPurchasesFailed = null;
			RestorePurchasesSucceeded = null;
			RestorePurchasesFailed = null;
			PurchaseSucceeded = null;
			PurchaseFailed = null;
			// The service is deinitialised before the reference is dropped.
			if (service != null) service.Deinitialize();
			service = null;
		}

		/// <summary>
		/// The first call starts the store; it is initialised once it has answered with the
		/// products' prices. Later calls ask for the prices again once the store has started.
		/// </summary>
		public void InitInapps(string[] ids)
		{
			// The ids are stored before any check, so the query run after a pending start uses the
			// latest list.
			productIds = ids;
			if (service == null)
			{
				service = new AndroidNativeStoreService();
				service.InitializationSucceeded += QueryProducts;
				// A failed start and a failed price query both surface as InitPurchasesFailed, so
				// subscribers cannot tell them apart.
				service.InitializationFailed += OnInitPurchasesFailed;
				service.QueryInventorySucceeded += OnInitPurchasesSucceeded;
				service.QueryInventoryFailed += OnInitPurchasesFailed;
				service.RestorePurchasesSucceeded += OnRestorePurchasesSucceeded;
				service.RestorePurchasesFailed += OnRestorePurchasesFailed;
				service.PurchaseSucceeded += OnPurchaseSucceeded;
				service.PurchaseFailed += OnPurchaseFailed;
				service.Initialize();
			}
			else if (service.IsInitialized)
			{
				// A call made while the store is still starting does nothing here; the query that
				// follows the start picks up the new ids.
				QueryProducts();
			}
		}

		void QueryProducts()
		{
			service.SetupProductIds(productIds, null, null);
			service.QueryInventory();
		}

		public void BuyInapp(string id)
		{
			// With no service the failure is reported at once, within this call.
			if (service == null) OnPurchaseFailed(id);
			else service.Purchase(id);
		}

		public void RestoreInapps()
		{
			if (service == null) OnRestorePurchasesFailed();
			else service.RestorePurchases();
		}

		/// <summary>
		/// The store's price text, e.g. "$1.99"; null until the store has told it.
		/// </summary>
		public string GetInappFormattedPrice(string id)
		{
			string price = null;
			if (service != null) service.TryGetPrice(id, out price);
			return price;
		}

		void OnInitPurchasesSucceeded() { if (InitPurchasesSucceeded != null) InitPurchasesSucceeded(); }
		void OnInitPurchasesFailed() { if (InitPurchasesFailed != null) InitPurchasesFailed(); }
		void OnRestorePurchasesSucceeded() { if (RestorePurchasesSucceeded != null) RestorePurchasesSucceeded(); }
		void OnRestorePurchasesFailed() { if (RestorePurchasesFailed != null) RestorePurchasesFailed(); }
		/// <summary>
		/// The event's string is the product id read from the purchase arguments.
		/// </summary>
		void OnPurchaseSucceeded(IPurchaseArgs args) { if (PurchaseSucceeded != null) PurchaseSucceeded(args.ProductInfo.ProductId, args); }
		void OnPurchaseFailed(string id) { if (PurchaseFailed != null) PurchaseFailed(id); }
	}
}
