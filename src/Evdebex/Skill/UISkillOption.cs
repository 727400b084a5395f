using UnityEngine;

namespace Evdebex.Skill
{
	// A row of the skill tooltip: an ability's name and its description at a level, its numbers in the tooltip's
	// color.
	public class UISkillOption : MonoBehaviour
	{
		[SerializeField] private UILabel _title;
		[SerializeField] private UILabel _desc;

		private string colorCode;

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetColorCode(string code)
		{
			colorCode = code;
		}

		public void SetOption(SkillItemData skill, SkillAbilityItemData ability)
		{
			if (skill == null || ability == null)
			{
				return;
			}
			if (_title != null)
			{
				_title.text = Marlboro.StringTable.StringTable.Instance.GetItem(ability.Ability_Title);
			}
			if (_desc != null)
			{
				_desc.text = SkillExtension.GetSkillAbilityDesc(skill.Skill_ID, ability, colorCode);
			}
		}
	}
}
