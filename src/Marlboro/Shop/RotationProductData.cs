using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// A product of the rotation shop: its price rises with each one bought (buyCount, from the server).
	public class RotationProductData : ShopBaseData
	{
		[XmlIgnore] public int buyCount;

		public int GetPrice(int count)
		{
			return Marlboro.Common.CommonLogicFunc.GetRotationPrice(priceAmount, buyCount, count);
		}
	}
}
