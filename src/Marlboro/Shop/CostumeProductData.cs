using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// The product a costume is sold as: <Data ItemID="2001" ProductID="10"/>.
	public class CostumeProductData
	{
		[XmlKey]
		[XmlAttribute("ItemID")] public int itemId;
		[XmlAttribute("ProductID")] public int productId;
	}
}
