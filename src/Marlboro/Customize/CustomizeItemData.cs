using System.Xml.Serialization;
using Marlboro.GameItem;

namespace Marlboro.Customize
{
	// A costume offered when a boxer is made: <Data ID="1" Type="Face" ItemID="50001"/>.
	public class CustomizeItemData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;

		[XmlAttribute("Type")] public CostumeType type;
		[XmlAttribute("ItemID")] public int itemId;
	}
}
