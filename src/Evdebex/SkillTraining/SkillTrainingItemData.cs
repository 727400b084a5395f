using System.Xml.Serialization;

namespace Evdebex.SkillTraining
{
	// A training of the skill coach: <Data ID="1" UseTime="600"/>: how long it takes, in seconds.
	public class SkillTrainingItemData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int ID;

		[XmlAttribute("UseTime")] public int UseTime;
	}
}
