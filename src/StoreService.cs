using System;
using PriveLio;

public static class StoreService
{
	public static void ProcessBuyItem(ShopItem item, Action<bool> callback)
	{
		callback(false);
	}

	public static void ProcessRestoreAllPurchases(Action<bool> callback)
	{
		callback(false);
	}
}
