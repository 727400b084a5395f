using UnityEngine;

namespace Champion.Skill
{
	/// <summary>
	/// A skill of the skill tree (its id set on it): it shows whether the skill is locked, owned and
	/// equipped, a new mark for a skill the player has not looked at yet, and a selection frame; a
	/// tap selects it in the skill tree panel.
	/// </summary>
	public class UISkillTreeItem : MonoBehaviour
	{
		public int skill_ID;

		[SerializeField]
		private GameObject lockObject;

		[SerializeField]
		private GameObject ownObject;

		[SerializeField]
		private GameObject equipMark;

		[SerializeField]
		private GameObject newIcon;

		[SerializeField]
		private GameObject selectObject;

		public void Refresh()
		{
			PCDataManager pc = MonoSingleton<PCDataManager>.instance;
			bool unlocked = pc.IsUnlockSkill(skill_ID);
			bool own = pc.IsOwnSkill(skill_ID);
			if (lockObject != null)
			{
				lockObject.SetActive(!unlocked);
			}
			if (ownObject != null)
			{
				ownObject.SetActive(own);
			}
			if (equipMark != null)
			{
				equipMark.SetActive(own && pc.IsEquipSkill(skill_ID));
			}
			RefreshNewIcon();
		}

		public void RefreshNewIcon()
		{
			if (newIcon != null)
			{
				newIcon.SetActive(Champion.Game.NotificationExtension.IsNewSkill(skill_ID));
			}
		}

		public void OnSelectItem()
		{
			if (selectObject != null)
			{
				selectObject.SetActive(true);
			}
			Champion.Game.NotificationExtension.ResetNewSkill(skill_ID);
			RefreshNewIcon();
		}

		public void OnDeselectItem()
		{
			if (selectObject != null)
			{
				selectObject.SetActive(false);
			}
		}

		void OnClick()
		{
			UISkillTreePanel panel = NGUITools.FindInParents<UISkillTreePanel>(gameObject);
			if (panel != null)
			{
				panel.OnClickSkillTreeItem(gameObject);
			}
		}
	}
}
