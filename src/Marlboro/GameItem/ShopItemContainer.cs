/*
 * Holds the game-money product rows read from the shop XML; ShopItemTable is built on this
 * container type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// <ShopItemTable><ShopItems><Data .../>...</ShopItems></ShopItemTable>
	[XmlRoot("ShopItemTable")]
	public class ShopItemContainer
	{
		[XmlList]
		[XmlArray("ShopItems"), XmlArrayItem("Data", typeof(ShopItemData))]
		public List<ShopItemData> items = new List<ShopItemData>();
	}
}
