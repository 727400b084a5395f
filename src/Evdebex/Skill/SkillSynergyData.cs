using System.Xml.Serialization;

namespace Evdebex.Skill
{
	// A skill linked to a stance: equipped together, the skill works with the stance's synergy (and the tree shows
	// the synergy's effect on it). <Synergy Stance_Skill_ID=".." Skill_ID=".." EffectName=".."/>
	public class SkillSynergyData
	{
		[XmlAttribute("Stance_Skill_ID")] public int Stance_Skill_ID;
		[XmlAttribute("Skill_ID")] public int Skill_ID;
		[XmlAttribute("EffectName")] public string EffectName;
	}
}
