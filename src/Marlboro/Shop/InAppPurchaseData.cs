using System.Xml.Serialization;
using Champion.Advertisement;

namespace Marlboro.Shop
{
	// The market ids of a product sold for money: <Data ProductID="1" GooglePlay="..." AppStore="..."/>.
	public class InAppPurchaseData
	{
		[XmlKey]
		[XmlAttribute("ProductID")] public int ProductID;
		[XmlAttribute("GooglePlay")] public string GooglePlay_InAppID;
		[XmlAttribute("AppStore")] public string AppStore_InAppID;

		public string GetMarketProductId(MarketType market)
		{
			return market == MarketType.APPLE ? AppStore_InAppID : GooglePlay_InAppID;
		}
	}
}
