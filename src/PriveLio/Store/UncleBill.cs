using System;

namespace PriveLio.Store
{
	/// <summary>
	/// The store over the app's billing method, which Platform.Init sets for the app's store type.
	/// </summary>
	public static class UncleBill
	{
		static IBillingMethod billing;

		/// <summary>
		/// True once any non-consumable item is owned.
		/// </summary>
		public static bool IsRich
		{
			get { return Wallet.inventory.Exists(item => !item.consumable && item.count > 0); }
		}

		public static void Init(IBillingMethod method)
		{
			if (billing != null)
				billing.Dispose();
			billing = method;
			billing.Initialize(null);
		}

		public static void OpenStore()
		{
			billing.OpenStore();
		}

		/// <summary>
		/// Success when the store answers with the product paid for.
		/// </summary>
		public static void AskForBuy(string priceID, bool consumable, Action<bool> callback)
		{
			billing.Purchase(priceID, consumable, (string paid) => callback(paid == priceID));
		}

		public static void RestoreAll(Action<string[]> callback)
		{
			billing.RestoreAllTransactions(callback);
		}
	}
}
