/*
 * Buff tied to the target's rage. Its duration and remaining time come from the target's rage
 * duration and gauge, not from its own timer, and it ends itself once the target is no longer in
 * rage. A down in an attack result pauses it until the target is up and a round is running.
 */
using Evdebex.Skill;
using System.Collections.Generic;
using UnityEngine;

public class AngerIgnorePainBuff : BaseBuff
{
    public AngerIgnorePainBuff(Character target, BuffItemData data, List<SkillAbilityItemData> abilitys,
        System.Action<BaseBuff> onExit = null) : base(target, data, abilitys, onExit)
    {

    }

    public override RemoveFlag removeFlags
    {
        get
        {
            return RemoveFlag.None;
        }
    }

    public override float Duration
    {
        get { return target.rageDuration; }
    }

    public override float RemainTime
    {
        // Example: rageDuration 10 with rageGauge 0.4 reports 4 seconds left; a negative product
        // reads as 0.
        get { return Mathf.Max(0f, target.rageDuration * target.rageGauge); }
    }

    public override string GetRemainTimeString()
    {
        return null;
    }

    public override void OnUpdate()
    {
        if (Paused == true)
        {
            if ((target.isDown == false) && GameManager.rounding)
            {
                Paused = false;
            }
            else
            {
                return;
            }
        }

        RunningTime += GameTime.deltaRoundTime;

        if (target.isRage == false)
        {
            OnExit();
        }
    }

    public override void OnAttackResult(AttackResult result)
    {
        if (result.isDown)
        {
            Paused = true;
        }
    }

    public override void Reset()
    {
        RunningTime = 0f;
    }
}
