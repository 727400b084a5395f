using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// <ShopPurchaseTable><Products><Product .../><Cash .../><Box .../><CostumeBox .../><Rotation .../></Products></ShopPurchaseTable>
	[XmlRoot("ShopPurchaseTable")]
	public class ShopPurchaseContainer
	{
		[XmlList]
		[XmlArray("Products")]
		[XmlArrayItem("Product", typeof(ShopBaseData))]
		[XmlArrayItem("Cash", typeof(CashProductData))]
		[XmlArrayItem("Box", typeof(BoxProductData))]
		[XmlArrayItem("CostumeBox", typeof(CostumeBoxProductData))]
		[XmlArrayItem("Rotation", typeof(RotationProductData))]
		public List<ShopBaseData> items = new List<ShopBaseData>();
	}
}
