using System.Xml.Serialization;
using Marlboro.GameItem;

namespace Champion.UI.Gear
{
	// A grade-up material, an item of its own: <Data ID="5001" Category="MATERIAL" NameID=".." Icon=".." Order="1"
	// Show="true" Rarity="1"/>.
	public class GearMaterialData : GameItemData
	{
		[XmlAttribute("Order")] public int Order;
		[XmlAttribute("Show")] public bool Show = true;
		[XmlAttribute("Rarity")] public int rarity;
	}
}
