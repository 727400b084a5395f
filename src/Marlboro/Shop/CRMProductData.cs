using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// A CRM (targeted) offer, a shop product of its own: <Data ProductID="1" Category="CRMProduct" PriceType=".." Price=".."
	// Items=".." Type="CRM_PACKAGE" Group="0" Order="1" Name=".." ProductName=".." Desc=".." SubDesc=".." Notice=".."
	// Image=".." RollupImage=".." CountDown="-1" AddSaleCount="1" Alarm="false"/>.
	public class CRMProductData : ShopBaseData
	{
		[XmlAttribute("Type")] public CRMCategory CRMType;
		[XmlAttribute("Group")] public int CRMGroup;
		[XmlAttribute("Order")] public int orderNo;
		[XmlAttribute("Name")] public string Name;
		[XmlAttribute("ProductName")] public string ProductName;
		[XmlAttribute("Desc")] public string CRMDesc;
		[XmlAttribute("SubDesc")] public string CRMSubDesc;
		[XmlAttribute("Notice")] public string Notice;
		[XmlAttribute("Image")] public string Image;
		[XmlAttribute("RollupImage")] public string Rollupimage;
		[XmlAttribute("CountDown")] public int CRMCountDown = -1;
		[XmlAttribute("AddSaleCount")] public int AddSaleCount;
		[XmlAttribute("Alarm")] public bool Alarm;
	}
}
