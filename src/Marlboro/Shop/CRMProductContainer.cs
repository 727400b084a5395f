/*
 * Holds the CRM product rows that XmlSerializer reads from the table file; CRMProductTable names
 * this class as its container type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// <CRMProductTable><CRMProducts><Data .../>...</CRMProducts></CRMProductTable>
	[XmlRoot("CRMProductTable")]
	public class CRMProductContainer
	{
		[XmlList]
		[XmlArray("CRMProducts"), XmlArrayItem("Data", typeof(CRMProductData))]
		public List<CRMProductData> items = new List<CRMProductData>();
	}
}
