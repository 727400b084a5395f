using System.Xml.Serialization;

namespace Evdebex.Skill
{
	// The idle animation a stance skill gives its boxer: <IdleAnimation Skill_ID=".." Idle_Animation=".."/>.
	public class SkillIdleAnimationData
	{
		[XmlAttribute("Skill_ID")] public int Skill_ID;
		[XmlAttribute("Idle_Animation")] public string Idle_Animation;
	}
}
