/*
 * Holds the CRM option rows that XmlSerializer reads from the table file; CRMOptionTable names
 * this class as its container type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// <CRMOptionTable><CRMOptions><Data .../>...</CRMOptions></CRMOptionTable>
	[XmlRoot("CRMOptionTable")]
	public class CRMOptionContainer
	{
		[XmlList]
		[XmlArray("CRMOptions"), XmlArrayItem("Data", typeof(SelectCRMOptionData))]
		public List<SelectCRMOptionData> items = new List<SelectCRMOptionData>();
	}
}
