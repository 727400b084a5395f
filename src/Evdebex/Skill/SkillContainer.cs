/*
 * Holds the skill table as XmlSerializer reads it: the root element maps to this class, and each
 * wrapper element fills one list with its item elements in file order. Each list starts empty, so
 * a section missing from the file leaves an empty list rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evdebex.Skill
{
	// The skill table file (tables/SkillTable.xml): the skills and, beside them, what they refer to.
	// <SkillTable><Skills><Skill/>..</Skills><Abilities><Ability/>..</Abilities><Buffs><Buff/>..</Buffs>
	// <SkillEffects/><IdleAnimations/><Synergies/><Presets/><Slots/></SkillTable>
	[XmlRoot("SkillTable")]
	public class SkillContainer
	{
		[XmlList]
		[XmlArray("Skills"), XmlArrayItem("Skill", typeof(SkillItemData))]
		public List<SkillItemData> skills = new List<SkillItemData>();

		/// <summary>
		/// An ability id has one row per level, so several rows here share an Ability_ID and differ
		/// by Level.
		/// </summary>
		[XmlArray("Abilities"), XmlArrayItem("Ability", typeof(SkillAbilityItemData))]
		public List<SkillAbilityItemData> abilities = new List<SkillAbilityItemData>();

		/// <summary>
		/// A buff's SubAbilityId names ability ids whose rows are in the list above.
		/// </summary>
		[XmlArray("Buffs"), XmlArrayItem("Buff", typeof(BuffItemData))]
		public List<BuffItemData> buffs = new List<BuffItemData>();

		/// <summary>
		/// Rows are matched to an ability by AbilityType, not by ability id.
		/// </summary>
		[XmlArray("SkillEffects"), XmlArrayItem("SkillEffect", typeof(SkillEffectData))]
		public List<SkillEffectData> skillEffects = new List<SkillEffectData>();

		[XmlArray("IdleAnimations"), XmlArrayItem("IdleAnimation", typeof(SkillIdleAnimationData))]
		public List<SkillIdleAnimationData> idleAnimations = new List<SkillIdleAnimationData>();

		[XmlArray("Synergies"), XmlArrayItem("Synergy", typeof(SkillSynergyData))]
		public List<SkillSynergyData> synergies = new List<SkillSynergyData>();

		[XmlArray("Presets"), XmlArrayItem("Preset", typeof(SkillPresetData))]
		public List<SkillPresetData> presets = new List<SkillPresetData>();

		[XmlArray("Slots"), XmlArrayItem("Slot", typeof(SkillSlotItemData))]
		public List<SkillSlotItemData> slots = new List<SkillSlotItemData>();
	}
}
