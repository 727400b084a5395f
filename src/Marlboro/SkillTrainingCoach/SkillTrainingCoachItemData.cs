using System.Xml.Serialization;

namespace Marlboro.SkillTrainingCoach
{
	// A level of the skill coach: <Data Level="1" MaxTrainingID="10" UpgradeCondition="3001"/>: the last
	// training of the level, and the achievement whose completion upgrades the coach.
	public class SkillTrainingCoachItemData
	{
		[XmlKey]
		[XmlAttribute("Level")] public int Level;

		[XmlAttribute("MaxTrainingID")] public int MaxTrainingID;
		[XmlAttribute("UpgradeCondition")] public int UpgradeCondition;
	}
}
