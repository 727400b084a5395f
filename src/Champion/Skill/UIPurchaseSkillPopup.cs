using System.Collections.Generic;
using Champion.UI;
using Evdebex.Skill;
using Marlboro.StringTable;
using UnityEngine;

namespace Champion.Skill
{
	/// <summary>
	/// The skill tree's view of a skill the player hasn't bought (an object of the skill tree panel, not
	/// a popup of the popup manager): the skill, the skill points it costs, and the level that unlocks it
	/// while it is locked. Buying it spends the points; the panel then shows the bought skill's details.
	/// </summary>
	public class UIPurchaseSkillPopup : UISkillPopupBase
	{
		[SerializeField]
		private UITexture iconSkill;

		[SerializeField]
		private UILabel _skillName;

		[SerializeField]
		private UILabel _skillDesc;

		[SerializeField]
		private UILabelHelper _price;

		[SerializeField]
		private GameObject _lockObject;

		[SerializeField]
		private UILabelHelper _unlockLevel;

		[SerializeField]
		private UIButton buttonPurchase;

		private UISkillTreePanel _parentPanel;

		private bool isRequesting;

		public override void OnCreate(Intent it)
		{
			base.OnCreate(it);
			_parentPanel = it.Contains("SKILL_TREE_PANEL") ? it["SKILL_TREE_PANEL"] as UISkillTreePanel : null;
			isRequesting = false;

			if (iconSkill != null)
			{
				iconSkill.Set(skill);
			}
			if (_skillName != null)
			{
				_skillName.text = skill != null ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SkillInfo_SkillName_Color",
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillTypeName(skill.Skill_Type),
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillName(skillId)) : string.Empty;
			}
			if (_skillDesc != null)
			{
				_skillDesc.text = skill != null ? StringTable.Instance.GetItem(skill.SkillDescID) : string.Empty;
			}
			if (_price != null)
			{
				_price.DoRefresh(skill != null ? skill.PurchasePriceValue : 0);
			}

			bool unlocked = MonoSingleton<PCDataManager>.instance.IsUnlockSkill(skillId);
			if (_lockObject != null)
			{
				_lockObject.SetActive(!unlocked);
			}
			if (_unlockLevel != null)
			{
				_unlockLevel.gameObject.SetActive(!unlocked);
				if (!unlocked && skill != null)
				{
					// A child skill unlocks at its parent's total level Unlock_LV, which the parent shows as one more
					// (GetDisplaySkillLevel); a skill without a parent at the player's level Unlock_LV.
					bool hasParent = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Exists(skill.Parent_Skill_ID);
					_unlockLevel.DoRefresh(hasParent ? skill.Unlock_LV + 1 : skill.Unlock_LV);
				}
			}
			if (buttonPurchase != null)
			{
				buttonPurchase.isEnabled = CanPurchase();
			}
		}

		// A skill can be bought once it is unlocked, not yet owned, and the skill points cover it.
		private bool CanPurchase()
		{
			PCDataManager pc = MonoSingleton<PCDataManager>.instance;
			return skill != null
				&& pc.IsUnlockSkill(skillId)
				&& !pc.IsOwnSkill(skillId)
				&& pc.SkillPoint >= skill.PurchasePriceValue;
		}

		public void OnClickPurchase()
		{
			if (isRequesting || !CanPurchase())
			{
				return;
			}

			isRequesting = true;
			int purchasedId = skillId;
			SkillService.PurchaseSkill(purchasedId, (result, purchased) =>
			{
				isRequesting = false;
				if (!result.isSuccess)
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
					return;
				}

				gameObject.SetActive(false);
				if (_parentPanel != null)
				{
					_parentPanel.RefreshUI();
					_parentPanel.OnClickSkillTreeItem(_parentPanel.GetSelectGameObject(purchasedId));
				}
			});
		}

		public void OnClickClose()
		{
			gameObject.SetActive(false);
		}
	}
}
