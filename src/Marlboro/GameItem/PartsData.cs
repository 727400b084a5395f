using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// A body part of the boxer's model: <Parts Name="hair_01" Type="5" FileName="Parts/hair_01" Place="1" Replace="0"
	// NeedBody="false" BodyType=""/> (Type: its CostumeType; Place/Replace: PartsFlag bits).
	public class PartsData
	{
		[XmlAttribute("Name")] public string Name;
		[XmlAttribute("Type")] public int Type;
		[XmlAttribute("FileName")] public string FileName;
		[XmlAttribute("Place")] public int place;
		[XmlAttribute("Replace")] public int replace;
		[XmlAttribute("NeedBody")] public bool needBodyParts;
		[XmlAttribute("BodyType")] public string BodyType;

		[XmlIgnore]
		public PartsFlag flagPlace
		{
			get { return (PartsFlag)place; }
			set { place = (int)value; }
		}

		[XmlIgnore]
		public PartsFlag flagReplace
		{
			get { return (PartsFlag)replace; }
			set { replace = (int)value; }
		}
	}
}
