using System.Xml.Serialization;

namespace Evdebex.Skill
{
	// How an ability shows when it works: the effect prefabs on its own boxer and on the opponent, and the
	// string id of the text the damage label shows for it. <SkillEffect AbilityType=".." EffectNameSelf=".."
	// EffectNameOpponent=".." DamageDescID=".."/>
	public class SkillEffectData
	{
		[XmlAttribute("AbilityType")] public SkillAbilityType AbilityType;
		[XmlAttribute("EffectNameSelf")] public string EffectNameSelf;
		[XmlAttribute("EffectNameOpponent")] public string EffectNameOpponent;
		[XmlAttribute("DamageDescID")] public string DamageDescID;
	}
}
