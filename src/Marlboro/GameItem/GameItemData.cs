using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// What every item row has: its id (ID), kind, name string id, icon (a path under Resources) and the product
	// that sells it.
	public class GameItemData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int itemID;

		[XmlAttribute("Category")] public GameItemCategory category;

		[XmlAttribute("NameID")] public string nameID;

		[XmlAttribute("DescID")] public string descID;

		[XmlAttribute("Icon")] public string iconName;

		// The shop product that sells the item (0: none).
		[XmlAttribute("ProductID")] public int productID;

		[XmlIgnore]
		public int id
		{
			get { return itemID; }
		}
	}
}
