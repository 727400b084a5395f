/*
 * Root of the in-app product XML. InAppItemTable.OnLoad keys these rows by product id together
 * with product number.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// <InAppItemTable><InAppItems><Data .../>...</InAppItems></InAppItemTable>
	[XmlRoot("InAppItemTable")]
	public class InAppItemContainer
	{
		[XmlArray("InAppItems"), XmlArrayItem("Data", typeof(InAppItemData))]
		public List<InAppItemData> items = new List<InAppItemData>();
	}
}
