/*
 * Holds the costume-to-product rows that XmlSerializer reads from the table file;
 * CostumeProductTable names this class as its container type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// <CostumeProductTable><CostumeProducts><Data ItemID ProductID/>...</CostumeProducts></CostumeProductTable>
	[XmlRoot("CostumeProductTable")]
	public class CostumeProductContainer
	{
		[XmlList]
		[XmlArray("CostumeProducts"), XmlArrayItem("Data", typeof(CostumeProductData))]
		public List<CostumeProductData> items = new List<CostumeProductData>();
	}
}
