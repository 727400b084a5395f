/*
 * Holds the gear set rows read from the gear set XML; GearSetTable is built on this container
 * type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Champion.UI.Gear;

namespace Marlboro.GearSet
{
	// <GearSetTable><GearSets><Data .../>...</GearSets></GearSetTable>
	[XmlRoot("GearSetTable")]
	public class GearSetContainer
	{
		[XmlList]
		[XmlArray("GearSets"), XmlArrayItem("Data", typeof(GearSetData))]
		public List<GearSetData> items = new List<GearSetData>();
	}
}
