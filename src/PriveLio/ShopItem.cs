/*
 * An XML shop entry: its id, its price text, whether it is consumable, and the item rewards it
 * lists. GetPriceID returns the id as the store product id.
 */
using System.Xml.Serialization;

namespace PriveLio
{
	public class ShopItem
	{
		public class Reward
		{
			[XmlAttribute]
			public string item;
			[XmlAttribute]
			public int count;
		}

		[XmlAttribute]
		public string id, price;
		[XmlAttribute]
		public bool consumable;
		[XmlArrayItem("reward")]
		public Reward[] rewards = new Reward[0];

		public string GetPriceID()
		{
			return id;
		}
	}
}
