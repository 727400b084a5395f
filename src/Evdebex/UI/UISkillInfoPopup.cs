/*
 * Shows a guide popup for glove skills. OnCreate reads SKILL_POPUP_TYPE from the intent and fills
 * the title, description and button text for either a purchase guide or an upgrade guide. The
 * button opens the glove shop, at tab 2 for purchase or tab 0 for upgrade, then closes popups.
 */
using UnityEngine;

using Marlboro.Xml;

namespace Evdebex.UI {
	using StringTable = Marlboro.StringTable.StringTable;

	public class UISkillInfoPopup : UIPopupActivity
	{
		[SerializeField]
		UILabel _title;

		[SerializeField]
		UILabel _desc;

		[SerializeField]
		UILabel _buttonName;

		string skillPopupType;
		int skill_id;
		int selected_ability_id;

		Skill.SkillAbilityItemData selectAbilityData;

		public override void OnCreate(Intent it) {
			// The intent value is cast to string. Any type other than the two checked leaves the
			// labels unchanged, and the button then does nothing.
			skillPopupType = (string)it["SKILL_POPUP_TYPE"];
			if(skillPopupType.Equals("GLOVE_SKILL_PURCHASE")) {
				_title.text = StringTable.Instance.GetItem("Popup_MoveGlovesPurchaseGuide_Title");
				_desc.text = StringTable.Instance.GetItem("Popup_MoveGlovesPurchaseGuide_Desc");
                _buttonName.text = StringTable.Instance.GetItem("Popup_MoveGlovesPurchaseGuide_Button_GlovesPurchaseNow");                
			} else if(skillPopupType.Equals("GLOVE_SKILL_UPGRADE")) {
				_title.text = StringTable.Instance.GetItem("Popup_GlovesSkillUpgradeGuide_Title");
				_desc.text = StringTable.Instance.GetItem("Popup_GlovesSkillUpgradeGuide_Desc");
				_buttonName.text = StringTable.Instance.GetItem("Popup_GlovesSkillUpgradeGuide_Button_GlovesUpgrade");				
			}
		}

		public override void OnClose()
		{
			
		}

        public void OnButtonClick()
        {
			if(skillPopupType.Equals("GLOVE_SKILL_PURCHASE")) {
				UIPanelManager.ShowGloveShopPanel(2);
				// ClosePopup is called twice after the glove shop is opened, in both branches.
				MonoSingleton<UIPopupManager>.instance.ClosePopup();
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
			} else if(skillPopupType.Equals("GLOVE_SKILL_UPGRADE")) {
                UIPanelManager.ShowGloveShopPanel(0);
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
			}
        }
	}
}
