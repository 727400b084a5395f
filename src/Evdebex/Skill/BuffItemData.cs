using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evdebex.Skill
{
	// A buff (or debuff) a skill puts on a boxer: <Buff BuffID=".." GroupID=".." BuffType=".." MainAbilityType=".."
	// SubAbilityId="id,id" AnimName=".." SequenceName=".." DelaySequenceTime=".." EffectNamePC=".."
	// EffectNameNPC=".." HasIcon=".." IconName=".."/>. MainAbilityType says what the buff does; its sub abilities (ability ids,
	// at the level of the skill's ability) give its values (duration, rates...). A buff of a group replaces the
	// running buff of the same group.
	public class BuffItemData
	{
		[XmlAttribute("BuffID")] public int BuffID;
		[XmlAttribute("GroupID")] public int GroupID;
		[XmlAttribute("BuffType")] public BuffType BuffType;
		[XmlAttribute("MainAbilityType")] public SkillAbilityType MainAbilityType;
		[XmlAttribute("SubAbilityId")] public string subAbilityIds;
		// The status animation of the boxer while the buff lasts, the cut-scene it opens with (not played when
		// fewer round seconds than DelaySequenceTime are left) and the effect on the player's or the NPC's boxer.
		[XmlAttribute("AnimName")] public string AnimName;
		[XmlAttribute("SequenceName")] public string SequenceName;
		[XmlAttribute("DelaySequenceTime")] public float DelaySequenceTime;
		[XmlAttribute("EffectNamePC")] public string EffectNamePC;
		[XmlAttribute("EffectNameNPC")] public string EffectNameNPC;
		// Whether the round panel shows the buff, and with which icon.
		[XmlAttribute("HasIcon")] public bool hasIcon;
		[XmlAttribute("IconName")] public string IconName;

		private List<int> subAbilityIdList;

		[XmlIgnore]
		public List<int> SubAbilityIdList
		{
			get
			{
				if (subAbilityIdList == null)
				{
					subAbilityIdList = SkillItemData.ParseIds(subAbilityIds);
				}
				return subAbilityIdList;
			}
		}
	}
}
