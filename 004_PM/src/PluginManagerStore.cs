using System;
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

		internal void Reset()
		{
			InitPurchasesSucceeded = null;
			InitPurchasesFailed = null;
			RestorePurchasesSucceeded = null;
			RestorePurchasesFailed = null;
			PurchaseSucceeded = null;
			PurchaseFailed = null;
		}

		public void InitInapps(string[] ids) { }
		public void BuyInapp(string id) { }
		public void RestoreInapps() { }
		public string GetInappFormattedPrice(string id) { return null; }
	}
}
