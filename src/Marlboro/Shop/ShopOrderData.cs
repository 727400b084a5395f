using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// Where a shop category stands in the in-app panel: <Order Category="ROT" Order="1"/>.
	public class ShopOrderData
	{
		[XmlAttribute("Category")] public ShopCategory category;
		[XmlAttribute("Order")] public int order;
	}
}
