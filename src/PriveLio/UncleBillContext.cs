using System.Xml.Serialization;

namespace PriveLio
{
	/// <summary>
	/// The store's items, from the app's settings.
	/// </summary>
	public class UncleBillContext
	{
		[XmlIgnore]
		public PlatformContext.StoreType storeType;
		[XmlArrayItem("shopItem")]
		public ShopItem[] shopItems = new ShopItem[0];

		public ShopItem GetShopItemByID(string id)
		{
			foreach (ShopItem item in shopItems)
			{
				if (item.id == id)
					return item;
			}
			return null;
		}
	}
}
