using System.Xml.Serialization;

namespace Marlboro.CostumeSet
{
	// A costume set: its name and grade (the grade sets its upgrade price).
	public class CostumeSetData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;
		[XmlAttribute("NameID")] public string CostumeSetNameStringID;
		[XmlAttribute("Rarity")] public int CostumeSetRairity;
	}
}
