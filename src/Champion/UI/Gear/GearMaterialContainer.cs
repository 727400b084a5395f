/*
 * Holds the grade-up materials read from the GearMaterialTable XML, each Data element under
 * GearMaterials becoming one entry of items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Champion.UI.Gear
{
	// <GearMaterialTable><GearMaterials><Data ID ItemID Order Show/>...</GearMaterials></GearMaterialTable>
	[XmlRoot("GearMaterialTable")]
	public class GearMaterialContainer
	{
		[XmlList]
		[XmlArray("GearMaterials"), XmlArrayItem("Data", typeof(GearMaterialData))]
		public List<GearMaterialData> items = new List<GearMaterialData>();
	}
}
