using MaldivesUnity.LitJson;

namespace Evdebex.Skill
{
	// A skill a boxer has: the skill's id and the level of each of its three ability groups (0 = not raised).
	public class BaseSkillItem
	{
		[JsonAttrib(Name = "SKILL_ID")]
		public int Skill_ID { get; set; }

		[JsonAttrib(Name = "ABILITY_LEVEL_1")]
		public int AbilityLevel_1 { get; set; }

		[JsonAttrib(Name = "ABILITY_LEVEL_2")]
		public int AbilityLevel_2 { get; set; }

		[JsonAttrib(Name = "ABILITY_LEVEL_3")]
		public int AbilityLevel_3 { get; set; }

		// The skill's row of the skill table.
		public SkillItemData data
		{
			get { return SkillTable.Instance.Get(Skill_ID); }
		}

		public virtual bool IsMaxLevel
		{
			get
			{
				SkillItemData skill = data;
				return skill != null && GetSkillTotalLevel() >= skill.MaxLevel;
			}
		}

		public int GetSkillTotalLevel()
		{
			return AbilityLevel_1 + AbilityLevel_2 + AbilityLevel_3;
		}

		// The level of the group (1 to 3).
		public int GetAbilityGroupLevel(int group)
		{
			switch (group)
			{
				case 1: return AbilityLevel_1;
				case 2: return AbilityLevel_2;
				case 3: return AbilityLevel_3;
				default: return 0;
			}
		}

		// The level of one of the skill's abilities: the level of the group that names it (0 for another id).
		public int GetAbilityLevel(int abilityId)
		{
			SkillItemData skill = data;
			if (skill == null)
			{
				return 0;
			}
			for (int group = 1; group <= 3; group++)
			{
				if (skill.GetAbilityIds(group).Contains(abilityId))
				{
					return GetAbilityGroupLevel(group);
				}
			}
			return 0;
		}

		public int GetDisplaySkillLevel()
		{
			return SkillExtension.GetDisplaySkillLevel(this);
		}

		public int GetSkillAbilityMaxLv()
		{
			return SkillExtension.GetSkillAbilityMaxLv(this);
		}
	}
}
