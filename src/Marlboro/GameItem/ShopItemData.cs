using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// A product sold for game money: <Data ProductID="1" ProductType="1" Count="100" PriceType="C" Price="10"/>
	// (PriceType "C" cash, "G" gold).
	public class ShopItemData
	{
		[XmlKey]
		[XmlAttribute("ProductID")] public int id;
		[XmlAttribute("ProductType")] public string productType;
		[XmlAttribute("Count")] public int itemCount;
		[XmlAttribute("PriceType")] public string priceType;
		[XmlAttribute("Price")] public int priceAmount;

		[XmlIgnore]
		public int productID
		{
			get { return id; }
		}
	}
}
