/*
 * Holds the price rows that XmlSerializer reads from the table file; ShopTable names this class as
 * its container type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// <ShopTable><Shops><Data ProductID PriceType Price PriceItemID/>...</Shops></ShopTable>
	[XmlRoot("ShopTable")]
	public class ShopContainer
	{
		[XmlList]
		[XmlArray("Shops"), XmlArrayItem("Data", typeof(ShopData))]
		public List<ShopData> items = new List<ShopData>();
	}
}
