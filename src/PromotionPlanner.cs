using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using PriveLio;

/// <summary>
/// Gift schedules read through WWW from the app's promotionURL setting (none set: no gift), e.g.
/// <schedules><plan id="spring" begin="2015-03-01" end="2015-04-01" text="A gift"><items><item item="hint_5"/></items></plan></schedules>
/// A plan's items are consumable shop items (purchases are never gifts); its gift is their rewards,
/// delivered once (remembered in PlayerPrefs).
/// </summary>
public static class PromotionPlanner
{
	[XmlType("plan")]
	public class Plan
	{
		public class Item
		{
			[XmlAttribute]
			public string item;
		}

		[XmlAttribute]
		public string id, text;
		[XmlAttribute]
		public DateTime begin, end;
		[XmlArrayItem("item")]
		public Item[] items = new Item[0];

		public bool IsDelivered
		{
			get { return PlayerPrefs.GetInt("PromotionPlanner.delivered." + id, 0) == 1; }
		}

		public void DeliverGift()
		{
			if (IsDelivered)
				return;
			PlayerPrefs.SetInt("PromotionPlanner.delivered." + id, 1);
			foreach (Item i in items)
			{
				ShopItem shopItem = Gift(i);
				if (shopItem != null)
					StoreService.GiveRewards(shopItem, false);
			}
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The item's consumable shop item, or null: only those are delivered.
		/// </summary>
		public static ShopItem Gift(Item i)
		{
			ShopItem shopItem = Context.UncleBill.GetShopItemByID(i.item);
			return shopItem != null && shopItem.consumable ? shopItem : null;
		}
	}

	public static string scheduleURL;
	static List<Plan> plans = new List<Plan>();

	/// <summary>
	/// The plan whose dates hold now, that holds a consumable item and whose gift was not delivered yet, or null.
	/// </summary>
	public static Plan CurrentGift
	{
		get { return plans.Find(p => p.begin <= DateTime.Now && DateTime.Now < p.end && !p.IsDelivered && Array.Exists(p.items, i => Plan.Gift(i) != null)); }
	}

	public static void LoadSchedules(Action<bool> callback)
	{
		if (string.IsNullOrEmpty(scheduleURL))
			callback(false);
		else
			TaskManager.StartCoroutine(Load(new WWW(scheduleURL), callback));
	}

	static IEnumerator Load(WWW www, Action<bool> callback)
	{
		yield return www;
		bool success = www.error == null;
		try
		{
			if (success)
				plans = (List<Plan>)new XmlSerializer(typeof(List<Plan>), new XmlRootAttribute("schedules")).Deserialize(new StringReader(www.text));
		}
		catch (Exception)
		{
			success = false;
		}
		callback(success);
	}
}
