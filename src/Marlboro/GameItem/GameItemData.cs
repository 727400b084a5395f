using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// What every item row has: its id (ID), kind, name string id and icon (a path under Resources).
	public class GameItemData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int itemID;

		[XmlAttribute("Category")] public GameItemCategory category;

		[XmlAttribute("NameID")] public string nameID;

		[XmlAttribute("DescID")] public string descID;

		[XmlAttribute("Icon")] public string iconName;

		[XmlIgnore]
		public int id
		{
			get { return itemID; }
		}
	}
}
