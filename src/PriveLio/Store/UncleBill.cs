using System;

namespace PriveLio.Store
{
	public static class UncleBill
	{
		/// <summary>
		/// True once any non-consumable item is owned.
		/// </summary>
		public static bool IsRich
		{
			get { return Wallet.inventory.Exists(item => !item.consumable && item.count > 0); }
		}

		public static void OpenStore()
		{
		}

		public static void AskForBuy(string priceID, bool consumable, Action<bool> callback)
		{
			callback(false);
		}
	}
}
