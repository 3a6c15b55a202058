using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace PriveLio
{
	public class InventoryItem
	{
		[XmlAttribute]
		public string id;
		[XmlAttribute]
		public int count;
		[XmlAttribute]
		public bool consumable;
	}

	/// <summary>
	/// Items and game money the player owns, kept in PlayerPrefs ("Wallet.inventory",
	/// "Wallet.balance"). Every change is saved and reported through the callbacks with its offset.
	/// </summary>
	public static class Wallet
	{
		public static Action<InventoryItem, int> itemChangedCallback;
		public static Action<int> coinCallback;

		static List<InventoryItem> items;
		static int money;

		public static List<InventoryItem> inventory
		{
			get
			{
				if (items == null)
				{
					TableRecord.Load(PlayerPrefs.GetString("Wallet.inventory"), ref items);
					money = PlayerPrefs.GetInt("Wallet.balance", 0);
				}
				return items;
			}
		}

		public static int balance
		{
			get { return inventory != null ? money : 0; }
		}

		/// <summary>
		/// The item of that id, added with count 0 when not owned yet. An item is consumable unless
		/// the store sells it as a non-consumable.
		/// </summary>
		public static InventoryItem Get(string id)
		{
			InventoryItem item = inventory.Find(i => i.id == id);
			if (item == null)
			{
				ShopItem shopItem = Context.UncleBill == null ? null : Context.UncleBill.GetShopItemByID(id);
				item = new InventoryItem { id = id, consumable = shopItem == null || shopItem.consumable };
				items.Add(item);
			}
			return item;
		}

		public static int GetItemCount(string id)
		{
			InventoryItem item = inventory.Find(i => i.id == id);
			return item == null ? 0 : item.count;
		}

		public static void Gain(string id, int count)
		{
			InventoryItem item = Get(id);
			item.count += count;
			Save();
			if (itemChangedCallback != null)
				itemChangedCallback(item, count);
		}

		/// <summary>
		/// False, and nothing used, when fewer than count are owned.
		/// </summary>
		public static bool Use(string id, int count = 1)
		{
			InventoryItem item = Get(id);
			if (item.count < count)
				return false;

			item.count -= count;
			Save();
			if (itemChangedCallback != null)
				itemChangedCallback(item, -count);
			return true;
		}

		public static void GainGameMoney(int amount)
		{
			money = balance + amount;
			Save();
			if (coinCallback != null)
				coinCallback(amount);
		}

		public static void Save()
		{
			StringWriter writer = new StringWriter();
			new XmlSerializer(typeof(List<InventoryItem>)).Serialize(writer, inventory);
			PlayerPrefs.SetString("Wallet.inventory", writer.ToString());
			PlayerPrefs.SetInt("Wallet.balance", money);
			PlayerPrefs.Save();
		}
	}
}
