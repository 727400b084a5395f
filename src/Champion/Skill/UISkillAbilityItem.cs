using Evdebex.Skill;
using Marlboro.StringTable;
using UnityEngine;

namespace Champion.Skill
{
	/// <summary>
	/// One ability row (1 to 3) of the skill detail popup: it shows the ability's name and the
	/// player's level of it, and its plus and minus buttons choose how many levels to raise it by
	/// (abilityIncreaseCount, up to the last level the table has); GetTotalSkillPointPrice is what
	/// those levels cost in skill points. Each change asks the popup to show the new total.
	/// </summary>
	public class UISkillAbilityItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel titleLabel;

		[SerializeField]
		private UILabel levelLabel;

		[SerializeField]
		private UILabel increaseLabel;

		[SerializeField]
		private UIButton plusButton;

		[SerializeField]
		private UIButton minusButton;

		private int skillId;

		private GameObject popup;

		private int increase;

		/// <summary>
		/// The ability's id (SkillExtension.defaultSkillAbilityId when the skill has no ability at this row).
		/// </summary>
		public int get_ability_id { get; private set; }

		public int abilityIncreaseCount
		{
			get { return increase; }
			set
			{
				increase = Mathf.Clamp(value, 0, MaxIncrease);
				Refresh();
			}
		}

		private int CurrentLevel
		{
			get
			{
				SkillItem skill = MonoSingleton<PCDataManager>.instance.GetSkill(skillId);
				return skill != null ? skill.GetAbilityLevel(get_ability_id) : 0;
			}
		}

		// The levels above the current one that the table has.
		private int MaxIncrease
		{
			get
			{
				if (get_ability_id <= 0)
				{
					return 0;
				}
				return Mathf.Max(0, SkillTable.Instance.GetAbilityMaxLevel(get_ability_id) - CurrentLevel);
			}
		}

		/// <summary>
		/// Shows the ability at row index (1 to 3) of the skill, with the increase chosen before
		/// (kept while the player went to training).
		/// </summary>
		public void Initialization(int skill, int index, GameObject detailPopup, int savedIncrease)
		{
			skillId = skill;
			popup = detailPopup;
			// GetAbilityID_byIdx counts the groups from 0.
			get_ability_id = SkillTable.Instance.GetAbilityID_byIdx(skill, index - 1);
			increase = Mathf.Clamp(savedIncrease, 0, MaxIncrease);
			Refresh();
		}

		public int GetTotalSkillPointPrice()
		{
			int current = CurrentLevel;
			int price = 0;
			for (int k = 1; k <= increase; ++k)
			{
				SkillAbilityItemData data = SkillTable.Instance.GetSkillAbilityItemData(get_ability_id, current + k);
				if (data != null)
				{
					price += data.UpgradePriceValue;
				}
			}
			return price;
		}

		public void OnClickPlus()
		{
			if (increase < MaxIncrease)
			{
				abilityIncreaseCount = increase + 1;
				NotifyPopup();
			}
		}

		public void OnClickMinus()
		{
			if (increase > 0)
			{
				abilityIncreaseCount = increase - 1;
				NotifyPopup();
			}
		}

		private void NotifyPopup()
		{
			if (popup != null)
			{
				popup.SendMessage("RefreshImmediateValueText", SendMessageOptions.DontRequireReceiver);
			}
		}

		private void Refresh()
		{
			int current = CurrentLevel;
			SkillAbilityItemData data = get_ability_id > 0 ? SkillTable.Instance.GetSkillAbilityItemData(get_ability_id, current) : null;
			if (titleLabel != null)
			{
				titleLabel.text = data != null ? StringTable.Instance.GetSkillAbilityName(data) : string.Empty;
			}
			if (levelLabel != null)
			{
				levelLabel.text = (current + increase).ToString();
			}
			if (increaseLabel != null)
			{
				increaseLabel.text = increase > 0 ? "+" + increase : string.Empty;
			}
			int max = MaxIncrease;
			if (plusButton != null)
			{
				plusButton.isEnabled = increase < max;
			}
			if (minusButton != null)
			{
				minusButton.isEnabled = increase > 0;
			}
		}
	}
}
