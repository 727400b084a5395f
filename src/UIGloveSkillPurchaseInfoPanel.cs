/*
 * Shows how a glove skill is learned: on entering the panel it reads SKILL_ID from the intent and
 * formats that skill's name into a localized description.
 */
using Marlboro;
using Evdebex.Skill;
using Marlboro.StringTable;
using UnityEngine;

public class UIGloveSkillPurchaseInfoPanel : UITabPanel
{
    [SerializeField]
    private UILabel purchaseDesc = null;

    private SkillItemData skillData = null;

    protected override void OnEnterPanel(Intent intent)
    {
        int skill_id = (int)intent["SKILL_ID"];
        purchaseDesc.text = StringTable.Instance.Format("Popup_SkillInfo_GlovesSkillConditon_Desc_Learn", StringTable.Instance.GetSkillName(skill_id));
    }

    protected override void OnLeavePanel()
    {
    }

    protected override void OnClose()
    {
    }
}
