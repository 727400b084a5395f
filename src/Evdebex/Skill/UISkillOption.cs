using Marlboro.StringTable;
using UnityEngine;

namespace Evdebex.Skill
{
	/// <summary>
	/// One ability line of the skill ability tooltip: the ability's name and its value at the
	/// player's level, in the tooltip's colour.
	/// </summary>
	public class UISkillOption : MonoBehaviour
	{
		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UILabel valueLabel;

		private string colorCode = string.Empty;

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		/// <summary>
		/// The NGUI colour the lines are written in ("ffcc00" or "[ffcc00]"; empty: their own).
		/// </summary>
		public void SetColorCode(string code)
		{
			colorCode = code != null ? code.Trim('[', ']') : string.Empty;
		}

		public void SetOption(SkillItemData skill, SkillAbilityItemData ability)
		{
			if (ability == null)
			{
				SetActive(false);
				return;
			}
			if (nameLabel != null)
			{
				nameLabel.text = Colored(StringTable.Instance.GetSkillAbilityName(ability));
			}
			if (valueLabel != null)
			{
				valueLabel.text = Colored(ability.GetAbilityValue().ToString());
			}
		}

		private string Colored(string text)
		{
			if (string.IsNullOrEmpty(colorCode) || string.IsNullOrEmpty(text))
			{
				return text;
			}
			return string.Format("[{0}]{1}[-]", colorCode, text);
		}
	}
}
