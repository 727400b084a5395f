/*
 * Root of the gear table XML: each Data row under GearItems becomes a GearItemData, and
 * GearItemTable is built on this container.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// <GearItemTable><GearItems><Data .../>...</GearItems></GearItemTable>
	[XmlRoot("GearItemTable")]
	public class GearItemContainer
	{
		[XmlList]
		[XmlArray("GearItems"), XmlArrayItem("Data", typeof(GearItemData))]
		public List<GearItemData> items = new List<GearItemData>();
	}
}
