using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Vip
{
	// A sponsor (VIP): <Data ID="1" Name=".." ItemDesc=".." Icon=".." Ability="powerUp"><Option Grade Unlock Value/>...</Data>;
	// Ability is what its option does in a fight (VIPOptionSystem).
	public class VipData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int Id;
		[XmlAttribute("Name")] public string Name;
		[XmlAttribute("ItemDesc")] public string ItemDesc;
		[XmlAttribute("Icon")] public string Icon;
		[XmlAttribute("Ability")] public VIPOptionSystem.abilityType abilityType;

		[XmlElement("Option", typeof(VipOptionData))]
		public List<VipOptionData> options = new List<VipOptionData>();

		[XmlIgnore]
		public int Vip_ID
		{
			get { return Id; }
		}

		public string GetIconName()
		{
			return Icon;
		}

		public VipOptionData GetOptionData(VipGradeType grade)
		{
			return options.Find(o => o.grade == grade);
		}
	}
}
