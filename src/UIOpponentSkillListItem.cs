/*
 * Shows one skill icon with its level label and opens a skill tooltip while pressed. Init looks up
 * the skill's table data by Skill_ID and keeps the item, data and pivot for OnSkillPress, which
 * hands them to the tooltip; OnSkillRelease ends the tooltip.
 */
using Champion.UI;
using Marlboro;
using Evdebex.Skill;
using Evdebex.UI.Tooltip;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIOpponentSkillListItem : MonoBehaviour
{
	[SerializeField]
	private UITexture iconSkill;
    [SerializeField]
    private UILabel _skill_level;

	private UIWidget.Pivot _pivotType;

    private BaseSkillItem _skillItem;
	private SkillItemData _skillItemData;

	public void Init(BaseSkillItem skillItem, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
    {
        bool init = (skillItem != null);

        _skillItemData = (skillItem != null ? BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skillItem.Skill_ID) : null);
		_skillItem = skillItem;
		_pivotType = pivot;

        // A null skill hides the level label and leaves both stored references null, so a later
        // press shows no tooltip.
        if (_skill_level != null)
		{
			_skill_level.gameObject.SetActive(init);

            if (init == true)
            {
                // Max level shows the MAX text instead of a formatted level number.
                if (skillItem.IsMaxLevel == true)
                {
                    _skill_level.text = BaseTable<LangId, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_SkillIcon_Lv_MAX");
                }
                else
                {
                    _skill_level.text = BaseTable<LangId, StringContainer, StringTable>.Instance.Format("Scene_Skill_SkillIcon_Lv", skillItem.GetDisplaySkillLevel());
                }
            }
		}

        if (iconSkill != null)
        {
			iconSkill.Set(_skillItemData);
        }
    }

	public void OnSkillPress()
    {
		if (this.gameObject == null || this._skillItem == null || this._skillItemData == null)
		{
			return;
		}
		
		UISkillAbilityTooltip.OnTooltipStart(this.gameObject, _skillItem, _skillItemData, _pivotType);
	}

	public void OnSkillRelease()
	{
		UISkillAbilityTooltip.OnTooltipEnd();
	}
}
