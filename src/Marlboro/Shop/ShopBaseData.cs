using System.Collections.Generic;
using System.Xml.Serialization;
using Marlboro.GameItem;

namespace Marlboro.Shop
{
	// A product of the shop: its category, whether it is on sale (Used), its price and the items it holds
	// (Items = "id,id,..."). The kinds of product add what they show.
	public class ShopBaseData : IPurchasable
	{
		[XmlKey]
		[XmlAttribute("ProductID")] public int id;
		[XmlAttribute("Category")] public ShopCategory category;
		[XmlAttribute("Used")] public bool used = true;
		[XmlAttribute("PriceType")] public string priceType;
		[XmlAttribute("Price")] public int priceAmount;
		[XmlAttribute("PriceItemID")] public int priceItemId;
		[XmlAttribute("Items")] public string items;

		[XmlIgnore]
		public int productID
		{
			get { return id; }
		}

		string IPurchasable.priceType
		{
			get { return priceType; }
		}

		int IPurchasable.priceAmount
		{
			get { return priceAmount; }
		}

		public List<int> GetContainedItems()
		{
			List<int> ids = new List<int>();
			foreach (string part in XmlUtil.Split(items))
			{
				int itemId;
				if (int.TryParse(part, out itemId))
				{
					ids.Add(itemId);
				}
			}
			return ids;
		}
	}
}
