using System.Xml.Serialization;
using Champion.Advertisement;
using Marlboro.Shop;
using Marlboro.TutorialStep;

namespace Marlboro.GameItem
{
	// An in-app product: the market's product id and number, what it gives (GoodsType, GoodsAmount), how it
	// shows in the shop tab (Tab, order, strings, prefab, image) and its sale limits.
	public class InAppItemData
	{
		[XmlAttribute("ProductID")] public string productID;
		[XmlAttribute("ProductNo")] public int productNo;
		[XmlAttribute("Tab")] public short tab;
		[XmlAttribute("Market")] public MarketType MarketType;
		[XmlAttribute("GoodsType")] public eIAPGoodsType GoodsType;
		[XmlAttribute("GoodsAmount")] public int GoodsAmount;
		[XmlAttribute("Bill")] public bool isBill;
		[XmlAttribute("SalesType")] public PackageSalesType salesType;
		[XmlAttribute("SaleLimitCount")] public int SaleLimitCount;
		[XmlAttribute("PeriodType")] public PeriodResetType PeriodType;
		[XmlAttribute("Order")] public int order;
		[XmlAttribute("Hot")] public bool isHot;
		[XmlAttribute("Giftable")] public bool isGiftable;
		[XmlAttribute("Active")] public bool active = true;
		[XmlAttribute("Prefab")] public string PrefabName;
		[XmlAttribute("Image")] public string ImageName;
		[XmlAttribute("Name")] public string NameString;
		[XmlAttribute("NameID")] public string nameID;
		[XmlAttribute("Desc")] public string DescString;
		[XmlAttribute("Amount")] public string AmountString;
		[XmlAttribute("Bonus")] public string BonusString;
		[XmlAttribute("LogPrice")] public string LogPriceKakao;
	}
}
