/*
 * Root of the item table XML. Each Data row under Items becomes a GameItemInfo, and ItemTable is
 * built on this container.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// <ItemTable><Items><Data ID DirectionSort SFX/>...</Items></ItemTable>
	[XmlRoot("ItemTable")]
	public class ItemContainer
	{
		[XmlList]
		[XmlArray("Items"), XmlArrayItem("Data", typeof(GameItemInfo))]
		public List<GameItemInfo> items = new List<GameItemInfo>();
	}
}
