/*
 * The XML root of the sponsor table; VipTable keys each Data row by its ID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Vip
{
	// <VipTable><Vips><Data .../>...</Vips></VipTable>
	[XmlRoot("VipTable")]
	public class VipContainer
	{
		[XmlList]
		[XmlArray("Vips"), XmlArrayItem("Data", typeof(VipData))]
		public List<VipData> items = new List<VipData>();
	}
}
