using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// A product of the rotation shop: the item it sells and its icon; its price rises with each one bought
	// (buyCount, from the server), up to BuyCountMax a period (0: no limit).
	public class RotationProductData : ShopBaseData
	{
		[XmlIgnore] public int buyCount;

		[XmlAttribute("BuyCountMax")] public int buyCountMax;
		[XmlAttribute("ItemID")] public int itemID;
		[XmlAttribute("Icon")] public string icon;

		public int GetPrice(int count)
		{
			return Marlboro.Common.CommonLogicFunc.GetRotationPrice(priceAmount, buyCount, count);
		}
	}
}
