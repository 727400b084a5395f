/*
 * Holds the staff rows that XmlSerializer reads from the table file; StaffProductTable names this
 * class as its container type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// <StaffProductTable><StaffProducts><Data .../>...</StaffProducts></StaffProductTable>
	[XmlRoot("StaffProductTable")]
	public class StaffProductContainer
	{
		[XmlList]
		[XmlArray("StaffProducts"), XmlArrayItem("Data", typeof(StaffProductData))]
		public List<StaffProductData> items = new List<StaffProductData>();
	}
}
