using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// A box sold in the shop: which box, how it shows (Bg: the background sprite), and its odds page.
	public class BoxProductData : ShopBaseData
	{
		[XmlAttribute("BoxID")] public int boxID;
		[XmlAttribute("Name")] public string name;
		[XmlAttribute("Icon")] public string icon;
		[XmlAttribute("SubDesc")] public string subDesc;
		[XmlAttribute("Notice")] public string notice;
		[XmlAttribute("Bg")] public string bg;
		[XmlAttribute("Odds")] public string BoxOdds;
	}
}
