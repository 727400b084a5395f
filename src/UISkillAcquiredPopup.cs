/*
 * Shows an acquired skill's icon, name and description; the icon comes from the skill table by
 * SKILL_ID, while the name and description come straight from the intent.
 */
using UnityEngine;
using System;

using Champion.UI;

public class UISkillAcquiredPopup : UIPopupActivity
{
	[SerializeField]
	UITexture			iconSkill;
	[SerializeField]
	UILabelHelper		_skillName;
	[SerializeField]
	UILabelHelper _skillDesc;

	public override void OnCreate(Intent it)
	{
		// Stays null without SKILL_ID, and the icon is then set from null.
		var skill = (Evdebex.Skill.SkillItemData)null;

		if (it.Contains("SKILL_ID")) {
			var skillID = (int)it["SKILL_ID"];
			skill = Marlboro.Xml.BaseTable<int, Evdebex.Skill.SkillItemData, Evdebex.Skill.SkillContainer, Evdebex.Skill.SkillTable>.Instance.Get(skillID);
		}

        if (iconSkill != null)
        {
            iconSkill.Set(skill);
        }

        if (_skillName != null)
		{
			_skillName.DoRefresh(new object[] { (string)it["SKILL_NAME"] });
		}

		if (_skillDesc != null)
		{
			_skillDesc.DoRefresh(new object[] { (string)it["SKILL_DESC"]});
		}
	}

	public override void OnClose()
	{
		
	}
}
