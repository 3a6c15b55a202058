using System;

public static class PromotionPlanner
{
	public class Plan
	{
		public class Item
		{
			public string item;
		}

		public Item[] items = new Item[0];
		public string text;

		public void DeliverGift()
		{
		}
	}

	public static Plan CurrentGift
	{
		get { return null; }
	}

	public static void LoadSchedules(Action<bool> callback)
	{
		callback(false);
	}
}
