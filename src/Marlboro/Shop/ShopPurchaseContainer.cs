/*
 * Holds all the shop product rows, plus the category order rows that ShopPurchaseTable's orderList
 * sorts.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// <ShopPurchaseTable><Products><Product .../><Cash .../><Box .../><CostumeBox .../><Rotation .../></Products><Orders><Order Category Order/>...</Orders></ShopPurchaseTable>
	[XmlRoot("ShopPurchaseTable")]
	public class ShopPurchaseContainer
	{
		/// <summary>
		/// The element name picks each row's class: a Cash row becomes CashProductData and a
		/// Product row plain ShopBaseData, all in one list.
		/// </summary>
		[XmlList]
		[XmlArray("Products")]
		[XmlArrayItem("Product", typeof(ShopBaseData))]
		[XmlArrayItem("Cash", typeof(CashProductData))]
		[XmlArrayItem("Box", typeof(BoxProductData))]
		[XmlArrayItem("CostumeBox", typeof(CostumeBoxProductData))]
		[XmlArrayItem("Rotation", typeof(RotationProductData))]
		public List<ShopBaseData> items = new List<ShopBaseData>();

		[XmlArray("Orders"), XmlArrayItem("Order", typeof(ShopOrderData))]
		public List<ShopOrderData> orders = new List<ShopOrderData>();
	}
}
