/*
 * On enter, sets the scaling of the attack, jab and uppercut speed stats to 0 and forces stat
 * validation. On exit, it resets attack speed, removes those three scalings and validates again.
 */
using Evdebex.Skill;
using System.Collections.Generic;
using Marlboro.Stat;

public class AttackSpeedBuff : BaseBuff
{
    public AttackSpeedBuff(Character target, BuffItemData data, List<SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null)
        : base(target, data, abilitys, onExit)
    {
    }

    public override void OnEnter()
    {
        base.OnEnter();
        target.stats.SetStatsScaling(StatType.AttackSpeed, 0f);
        target.stats.SetStatsScaling(StatType.JabSpeed, 0f);
        target.stats.SetStatsScaling(StatType.UppercutSpeed, 0f);
        target.stats.ApplyForceValidate();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Attack speed is reset before the scalings are removed, and validation is forced last so
        // the restored values apply.
        target.ResetAttackSpeed();
        target.stats.RemoveStatsScaling(StatType.AttackSpeed);
        target.stats.RemoveStatsScaling(StatType.JabSpeed);
        target.stats.RemoveStatsScaling(StatType.UppercutSpeed);
        target.stats.ApplyForceValidate();
    }
}
