using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// A currency product: how much it gives and how it shows (Bg: the background sprite).
	public class CashProductData : ShopBaseData
	{
		[XmlAttribute("ItemCount")] public int ItemCount;
		[XmlAttribute("Icon")] public string icon;
		[XmlAttribute("SubDesc")] public string subDesc;
		[XmlAttribute("Notice")] public string notice;
		[XmlAttribute("Bg")] public string bg;
	}
}
