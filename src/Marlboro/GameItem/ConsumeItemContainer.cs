/*
 * XML root for consumables: each Data element under ConsumeItems becomes one ConsumeItemData in
 * items, which ConsumeItemTable loads.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// <ConsumeItemTable><ConsumeItems><Data .../>...</ConsumeItems></ConsumeItemTable>
	[XmlRoot("ConsumeItemTable")]
	public class ConsumeItemContainer
	{
		[XmlList]
		[XmlArray("ConsumeItems"), XmlArrayItem("Data", typeof(ConsumeItemData))]
		public List<ConsumeItemData> items = new List<ConsumeItemData>();
	}
}
