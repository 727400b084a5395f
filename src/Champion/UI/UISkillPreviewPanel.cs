/*
 * Shows the name and description of the skill passed as "SKILL" in the scene manager's context.
 */
using UnityEngine;
using Marlboro.Xml;
using Marlboro.StringTable;
using Evdebex.Skill;

namespace Champion.UI
{
	public class UISkillPreviewPanel : UIPanelActivity
	{
		[SerializeField]
		private UILabelHelper labelSkillName;
		[SerializeField]
		private UILabelHelper labelSkillDesc;

		private SkillItemData skill = null;

		public override void OnEnter()
		{
			base.OnEnter();

			// skill keeps its previous value when the context is null, and the labels are only
			// refreshed when a skill is present.
			Intent it = GameManager.instance.sceneManager.GetContext();
			if (it != null)
			{
				skill = it.GetValue<SkillItemData>("SKILL");
			}

			if (skill != null)
			{
				if (labelSkillName != null)
				{
					labelSkillName.DoRefresh(StringTable.Instance.GetItem(this.skill.Name));
				}

				if (labelSkillDesc != null)
				{
					labelSkillDesc.DoRefresh(StringTable.Instance.GetItem(this.skill.SkillDescID));
				}
			}
		}

		public void OnClickExit()
		{
			// Exit uses the game manager's back-button handling rather than a direct scene change.
			GameManager.instance.OnBackButton();
		}
	}
}
