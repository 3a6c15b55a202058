using System;
using PriveLio;
using PriveLio.Store;

/// <summary>
/// Purchases and restores through UncleBill; what is bought goes into the Wallet (saved there).
/// </summary>
public static class StoreService
{
	public static void ProcessBuyItem(ShopItem item, Action<bool> callback)
	{
		UncleBill.AskForBuy(item.GetPriceID(), item.consumable, (bool success) =>
		{
			if (success)
				GiveRewards(item, false);
			callback(success);
		});
	}

	/// <summary>
	/// The store's non-consumables come back, each reward the wallet lacks; false when the store
	/// could not answer.
	/// </summary>
	public static void ProcessRestoreAllPurchases(Action<bool> callback)
	{
		UncleBill.RestoreAll((string[] ids) =>
		{
			foreach (string id in ids ?? new string[0])
			{
				ShopItem item = Context.UncleBill.GetShopItemByID(id);
				if (item != null && !item.consumable)
					GiveRewards(item, true);
			}
			callback(ids != null);
		});
	}

	internal static void GiveRewards(ShopItem item, bool missingOnly)
	{
		foreach (ShopItem.Reward reward in item.rewards)
			if (!missingOnly || Wallet.GetItemCount(reward.item) == 0)
				Wallet.Gain(reward.item, reward.count);
	}
}
