using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evdebex.Skill
{
	// A skill of the skill table: <Skill Skill_ID=".." Name=".." Skill_Type=".." Control=".." Category=".."
	// Skill_Param=".." AbilityId_01="id[,id..]" AbilityId_02=".." AbilityId_03=".." .../>.
	// A skill has up to three ability groups; each group names one ability id or, for a buff or stance skill,
	// several (their values all follow the group's level). Skill_Param is the attack the skill throws (the
	// attack table's name without its side) or, for a buff skill, the buff's id. A skill of the tree unlocks at a
	// player level (a root) or at a total level of its parent skill.
	public class SkillItemData
	{
		[XmlKey]
		[XmlAttribute("Skill_ID")] public int Skill_ID;
		[XmlAttribute("Name")] public string Name;
		[XmlAttribute("SkillDescID")] public string SkillDescID;
		[XmlAttribute("Skill_ImgName")] public string Skill_ImgName;
		[XmlAttribute("Skill_Type")] public SkillType Skill_Type;
		[XmlAttribute("Control")] public SkillControlType Control;
		[XmlAttribute("Category")] public SkillCategoryType Category;
		[XmlAttribute("Skill_Param")] public string Skill_Param;
		// The stance's special character (SkillTable.COUNTERMASTER, LUCKYPUNCH, GROGGYHUNT, STAMANABURNING).
		[XmlAttribute("Skill_SpecialCharacter")] public string Skill_SpecialCharacter = string.Empty;
		[XmlAttribute("Parent_Skill_ID")] public int Parent_Skill_ID;
		[XmlAttribute("Unlock_LV")] public int Unlock_LV;
		[XmlAttribute("PurchasePriceValue")] public int PurchasePriceValue;
		// The highest total level (the three groups' levels added).
		[XmlAttribute("MaxLevel")] public int MaxLevel;
		// The slot kind the skill is equipped in: a restricted skill goes only into the slot of a skill of its kind,
		// which it replaces.
		[XmlAttribute("equipID")] public int equipID;
		[XmlAttribute("equipRestricted")] public bool equipRestricted;
		[XmlAttribute("AbilityId_01")] public string abilityIds01;
		[XmlAttribute("AbilityId_02")] public string abilityIds02;
		[XmlAttribute("AbilityId_03")] public string abilityIds03;

		private List<int>[] abilityIds;

		// The ids of a group (1 to 3).
		public List<int> GetAbilityIds(int group)
		{
			if (abilityIds == null)
			{
				abilityIds = new List<int>[] { ParseIds(abilityIds01), ParseIds(abilityIds02), ParseIds(abilityIds03) };
			}
			if (group < 1 || group > abilityIds.Length)
			{
				return new List<int>();
			}
			return abilityIds[group - 1];
		}

		// The i-th ability id of a group; SkillExtension.defaultSkillAbilityId when it has none.
		private int GetAbilityId(int group, int i)
		{
			List<int> ids = GetAbilityIds(group);
			return i >= 0 && i < ids.Count ? ids[i] : SkillExtension.defaultSkillAbilityId;
		}

		public int AbilityId_01(int i = 0) { return GetAbilityId(1, i); }
		public int AbilityId_02(int i = 0) { return GetAbilityId(2, i); }
		public int AbilityId_03(int i = 0) { return GetAbilityId(3, i); }
		public int AbilityId_01_cnt() { return GetAbilityIds(1).Count; }
		public int AbilityId_02_cnt() { return GetAbilityIds(2).Count; }
		public int AbilityId_03_cnt() { return GetAbilityIds(3).Count; }

		// The group's (first) ability, one row per level from 0.
		[XmlIgnore] public List<SkillAbilityItemData> Ability_01 { get { return GetAbilityData(1); } }
		[XmlIgnore] public List<SkillAbilityItemData> Ability_02 { get { return GetAbilityData(2); } }
		[XmlIgnore] public List<SkillAbilityItemData> Ability_03 { get { return GetAbilityData(3); } }

		public List<SkillAbilityItemData> GetAbilityData(int group)
		{
			return SkillTable.Instance.GetAbilityLevels(GetAbilityId(group, 0));
		}

		// The first ability id of each group the skill has.
		[XmlIgnore]
		public IEnumerable<int> Abilities
		{
			get
			{
				for (int group = 1; group <= 3; group++)
				{
					List<int> ids = GetAbilityIds(group);
					if (ids.Count > 0)
					{
						yield return ids[0];
					}
				}
			}
		}

		public static List<int> ParseIds(string ids)
		{
			List<int> list = new List<int>();
			if (string.IsNullOrEmpty(ids))
			{
				return list;
			}
			foreach (string part in XmlUtil.Split(ids))
			{
				int id;
				if (int.TryParse(part, out id))
				{
					list.Add(id);
				}
			}
			return list;
		}
	}
}
