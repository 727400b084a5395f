using System.Collections.Generic;

namespace Evdebex.Skill
{
	// The skills by id, with their abilities (by id and level), buffs, ability effects, stance idle animations,
	// stance synergies, presets and slots.
	public class SkillTable : Marlboro.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>
	{
		private readonly List<SkillItemData> skills = new List<SkillItemData>();
		private readonly List<int> skillIds = new List<int>();
		private readonly Dictionary<int, List<SkillAbilityItemData>> abilityLevels = new Dictionary<int, List<SkillAbilityItemData>>();
		private readonly Dictionary<int, BuffItemData> buffs = new Dictionary<int, BuffItemData>();
		private readonly Dictionary<SkillAbilityType, SkillEffectData> skillEffects = new Dictionary<SkillAbilityType, SkillEffectData>();
		private readonly Dictionary<int, SkillIdleAnimationData> idleAnimations = new Dictionary<int, SkillIdleAnimationData>();
		private readonly List<SkillSynergyData> synergies = new List<SkillSynergyData>();
		private readonly Dictionary<byte, SkillPresetData> presets = new Dictionary<byte, SkillPresetData>();
		private readonly List<SkillSlotItemData> slots = new List<SkillSlotItemData>();

		// The stances' special characters. Each beats the next in the ring COUNTERMASTER > LUCKYPUNCH >
		// GROGGYHUNT > STAMANABURNING > COUNTERMASTER.
		public string COUNTERMASTER { get { return "COUNTERMASTER"; } }
		public string LUCKYPUNCH { get { return "LUCKYPUNCH"; } }
		public string GROGGYHUNT { get { return "GROGGYHUNT"; } }
		public string STAMANABURNING { get { return "STAMANABURNING"; } }

		// The skills in the table's order.
		public List<SkillItemData> Skills
		{
			get { return skills; }
		}

		// The ids of the skills skill points are spent on (buying them, raising their abilities).
		public List<int> useSkillID
		{
			get { return skillIds; }
		}

		// The slots a preset can open, in order.
		public List<SkillSlotItemData> Slots
		{
			get { return slots; }
		}

		protected override void OnLoad(SkillContainer loaded)
		{
			skills.Clear();
			skillIds.Clear();
			abilityLevels.Clear();
			buffs.Clear();
			skillEffects.Clear();
			idleAnimations.Clear();
			synergies.Clear();
			presets.Clear();
			slots.Clear();
			if (loaded == null)
			{
				return;
			}

			foreach (SkillItemData skill in loaded.skills)
			{
				Items[skill.Skill_ID] = skill;
				skills.Add(skill);
				if (skill.Skill_Type != SkillType.ClanSkill)
				{
					skillIds.Add(skill.Skill_ID);
				}
			}
			foreach (SkillAbilityItemData ability in loaded.abilities)
			{
				List<SkillAbilityItemData> levels;
				if (!abilityLevels.TryGetValue(ability.Ability_ID, out levels))
				{
					levels = new List<SkillAbilityItemData>();
					abilityLevels.Add(ability.Ability_ID, levels);
				}
				levels.Add(ability);
			}
			foreach (List<SkillAbilityItemData> levels in abilityLevels.Values)
			{
				levels.Sort((a, b) => a.Level.CompareTo(b.Level));
			}
			foreach (BuffItemData buff in loaded.buffs)
			{
				buffs[buff.BuffID] = buff;
			}
			foreach (SkillEffectData effect in loaded.skillEffects)
			{
				skillEffects[effect.AbilityType] = effect;
			}
			foreach (SkillIdleAnimationData anim in loaded.idleAnimations)
			{
				idleAnimations[anim.Skill_ID] = anim;
			}
			synergies.AddRange(loaded.synergies);
			foreach (SkillPresetData preset in loaded.presets)
			{
				presets[preset.PresetIdx] = preset;
			}
			slots.AddRange(loaded.slots);
		}

		public SkillItemData GetSkillItemData(int skillId)
		{
			return Get(skillId);
		}

		// The ability's rows, one per level from 0; empty for an unknown id.
		public List<SkillAbilityItemData> GetAbilityLevels(int abilityId)
		{
			List<SkillAbilityItemData> levels;
			if (!abilityLevels.TryGetValue(abilityId, out levels))
			{
				return new List<SkillAbilityItemData>();
			}
			return levels;
		}

		// The ability at a level; past its last level, its last level.
		public SkillAbilityItemData GetSkillAbilityItemData(int abilityId, int level)
		{
			List<SkillAbilityItemData> levels = GetAbilityLevels(abilityId);
			if (levels.Count == 0)
			{
				return null;
			}
			foreach (SkillAbilityItemData ability in levels)
			{
				if (ability.Level == level)
				{
					return ability;
				}
			}
			return level < levels[0].Level ? levels[0] : levels[levels.Count - 1];
		}

		public int GetAbilityMaxLevel(int abilityId)
		{
			List<SkillAbilityItemData> levels = GetAbilityLevels(abilityId);
			return levels.Count > 0 ? levels[levels.Count - 1].Level : 0;
		}

		// The (first) ability id of a skill's group, the group given from 0.
		public int GetAbilityID_byIdx(int skillId, int index)
		{
			SkillItemData skill = Get(skillId);
			if (skill == null)
			{
				return SkillExtension.defaultSkillAbilityId;
			}
			List<int> ids = skill.GetAbilityIds(index + 1);
			return ids.Count > 0 ? ids[0] : SkillExtension.defaultSkillAbilityId;
		}

		public BuffItemData GetBuffItemData(int buffId)
		{
			BuffItemData buff;
			buffs.TryGetValue(buffId, out buff);
			return buff;
		}

		public SkillEffectData GetSkillEffect(SkillAbilityType type)
		{
			SkillEffectData effect;
			skillEffects.TryGetValue(type, out effect);
			return effect;
		}

		// The string id of the text the damage label shows for an ability's damage; null when it shows none.
		public string GetDamageDesc(SkillAbilityType type)
		{
			SkillEffectData effect = GetSkillEffect(type);
			return effect != null && !string.IsNullOrEmpty(effect.DamageDescID) ? effect.DamageDescID : null;
		}

		public SkillIdleAnimationData GetIdleAnimationData(int skillId)
		{
			SkillIdleAnimationData anim;
			idleAnimations.TryGetValue(skillId, out anim);
			return anim;
		}

		public SkillPresetData GetSkillPresetData(byte presetIdx)
		{
			SkillPresetData preset;
			presets.TryGetValue(presetIdx, out preset);
			return preset;
		}

		// Whether a skill is linked to a stance (works with its synergy).
		public bool IsLinkType(int stanceSkillId, int skillId)
		{
			return FindSynergy(stanceSkillId, skillId) != null;
		}

		// The synergy effect of a skill: that of the stance it is linked to.
		public string GetSynergyEffectName(int skillId)
		{
			foreach (SkillSynergyData synergy in synergies)
			{
				if (synergy.Skill_ID == skillId)
				{
					return synergy.EffectName;
				}
			}
			return null;
		}

		private SkillSynergyData FindSynergy(int stanceSkillId, int skillId)
		{
			foreach (SkillSynergyData synergy in synergies)
			{
				if (synergy.Stance_Skill_ID == stanceSkillId && synergy.Skill_ID == skillId)
				{
					return synergy;
				}
			}
			return null;
		}

		// Whether the first stance beats the second: its special character is the one before the other's in the
		// ring of special characters.
		public bool IsAdvantageType(int stanceSkillId, int otherStanceSkillId)
		{
			SkillItemData stance = Get(stanceSkillId);
			SkillItemData other = Get(otherStanceSkillId);
			if (stance == null || other == null)
			{
				return false;
			}
			string[] ring = new string[] { COUNTERMASTER, LUCKYPUNCH, GROGGYHUNT, STAMANABURNING };
			int index = System.Array.IndexOf(ring, stance.Skill_SpecialCharacter);
			if (index < 0)
			{
				return false;
			}
			return ring[(index + 1) % ring.Length] == other.Skill_SpecialCharacter;
		}
	}
}
