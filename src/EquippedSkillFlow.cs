/*
 * On enter, picks the first Basic-type skill the player owns and publishes its name and id to the
 * FSM variables selectedSkillName and selectedSkillId. OnSelectedSkill later routes the FSM by
 * that skill's control type. OnEnter must run before OnSelectedSkill, which reads the skill data
 * stored here.
 */
using System.Collections.Generic;
using Evdebex.Skill;
using Marlboro.Xml;

public class EquippedSkillFlow : TutorialBase
{
    private BaseSkillItem selectedSkillItem;
    private SkillItemData selectedSkillItemData;

    private HutongGames.PlayMaker.FsmString selectedSkillName;
    private HutongGames.PlayMaker.FsmInt selectedSkillId;

    public override void OnEnter()
    {
        if (_fsm != null)
        {
            selectedSkillId = _fsm.FsmVariables.GetFsmInt("selectedSkillId");
            selectedSkillName = _fsm.FsmVariables.GetFsmString("selectedSkillName");
        }

        // Scans in list order and skips null entries and skills without table data. The loop stops
        // at the first Basic match, so any later Basic skills are ignored.
        List<BaseSkillItem> listAllSkill = GameManager.player.GetAllSkillItem();
        if (listAllSkill != null && listAllSkill.Count > 0)
        {
            foreach (BaseSkillItem skillItem in listAllSkill)
            {
                if (skillItem == null)
                {
                    continue;
                }

                SkillItemData skillData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skillItem.Skill_ID);
                if (skillData != null && skillData.Skill_Type == SkillType.Basic)
                {
                    selectedSkillItem = skillItem;
                    selectedSkillItemData = skillData;
                    selectedSkillName.Value = selectedSkillItemData.Name;
                    selectedSkillId.Value = skillItem.Skill_ID;
                    break;
                }
            }
        }
    }

    public void OnSelectedSkill()
    {
        // Maps the chosen skill's control to an FSM event; control types other than jab, hook and
        // uppercut send no event and leave the FSM where it is.
        if (selectedSkillItemData == null)
        {
            return;
        }

        switch (selectedSkillItemData.Control)
        {
            case Evdebex.Skill.SkillControlType.Skill_Jab:
                SendEvent("JAB SKILL");
                break;
            case Evdebex.Skill.SkillControlType.Skill_Hook:
                SendEvent("HOOK SKILL");
                break;
            case Evdebex.Skill.SkillControlType.Skill_UpperCut:
                SendEvent("UPPERCUT SKILL");
                break;
        }
    }
}
