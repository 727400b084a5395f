using System.Xml.Serialization;

namespace Champion.UI.Gear
{
	// A grade-up material: <Data ID="5001" ItemID="3101" Order="1" Show="true" NameID=".." Rarity="1"/> (ItemID: the consumable it is).
	public class GearMaterialData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;
		[XmlAttribute("ItemID")] public int itemID;
		[XmlAttribute("Order")] public int Order;
		[XmlAttribute("Show")] public bool Show = true;
		[XmlAttribute("NameID")] public string nameID;
		[XmlAttribute("Rarity")] public int rarity;
	}
}
