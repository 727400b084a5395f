using Champion.UI;
using Evdebex.Skill;
using UnityEngine;

namespace Champion.Skill
{
	/// <summary>
	/// A skill's icon with its level: SetSkillIcon shows the skill (its table data when only that is
	/// given), the level given or the skill's own, the empty look for no skill, and the equip mark
	/// when shown in an equip slot.
	/// </summary>
	public class UISkillIcon : MonoBehaviour
	{
		[SerializeField]
		private UITexture icon;

		[SerializeField]
		private UILabel levelLabel;

		[SerializeField]
		private GameObject emptyObject;

		[SerializeField]
		private GameObject equipMark;

		public void SetSkillIcon(BaseSkillItem item, SkillItemData data, int level, eSkillIconType type)
		{
			if (data == null && item != null)
			{
				data = item.data;
			}

			bool empty = data == null;
			if (emptyObject != null)
			{
				emptyObject.SetActive(empty);
			}
			if (icon != null)
			{
				icon.gameObject.SetActive(!empty);
				if (!empty)
				{
					icon.Set(data);
				}
			}
			if (equipMark != null)
			{
				equipMark.SetActive(!empty && type == eSkillIconType.Equip);
			}
			if (levelLabel != null)
			{
				int shown = level > 0 ? level : (item != null ? item.GetDisplaySkillLevel() : 0);
				levelLabel.gameObject.SetActive(!empty && shown > 0);
				levelLabel.text = shown > 0 ? shown.ToString() : string.Empty;
			}
		}
	}
}
