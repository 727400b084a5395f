using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// A product's price: <Data ProductID="1" PriceType="G" Price="100" PriceItemID="0"/> (PriceType "C" cash,
	// "G" gold; PriceItemID an item paid with instead).
	public class ShopData : IPurchasable
	{
		[XmlKey]
		[XmlAttribute("ProductID")] public int id;
		[XmlAttribute("PriceType")] public string priceType;
		[XmlAttribute("Price")] public int priceAmount;
		[XmlAttribute("PriceItemID")] public int priceItemId;

		int IPurchasable.productID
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
	}
}
