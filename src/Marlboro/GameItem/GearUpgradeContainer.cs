/*
 * Root of the glove level-up XML. Each Data row becomes a GearUpgradeItemData, and
 * GearUpgradeTable is built on this container.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// <GearUpgradeTable><GearUpgrades><Data Key Rarity Level Exp Price/>...</GearUpgrades></GearUpgradeTable>
	[XmlRoot("GearUpgradeTable")]
	public class GearUpgradeContainer
	{
		[XmlList]
		[XmlArray("GearUpgrades"), XmlArrayItem("Data", typeof(GearUpgradeItemData))]
		public List<GearUpgradeItemData> items = new List<GearUpgradeItemData>();
	}
}
