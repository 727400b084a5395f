/// <summary>
/// A buff that lasts as long as its target's rage. Its remaining time comes from the rage gauge, it
/// pauses on results with a down, resumes once the target is up in a running round, and exits when
/// rage ends.
/// </summary>
public class RageDamageIncreaseBuff : BaseBuff
{
    public RageDamageIncreaseBuff(Character target, Evdebex.Skill.BuffItemData data, System.Collections.Generic.List<Evdebex.Skill.SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null)
        : base(target, data, abilitys, onExit)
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
        get
        {
            return target.rageDuration;
        }
    }

    public override float RemainTime
    {
        get
        {
            // Rage duration scaled by the gauge: 10 s at a gauge of 0.35 leaves 3.5 s.
            return UnityEngine.Mathf.Max(0f, target.rageDuration * target.rageGauge);
        }
    }

    public override string GetRemainTimeString()
    {
        // No remaining-time text is given for this buff.
        return null;
    }

    public override void OnUpdate()
    {
        if (Paused)
        {
            // Unpauses only once the target is up and a round is running.
            if (!target.isDown && GameManager.rounding)
            {
                Paused = false;
            }
            else
            {
                return;
            }
        }

        RunningTime += GameTime.deltaTime;
        if (!target.isRage)
        {
            OnExit();
        }
    }

    public override void OnAttackResult(AttackResult result)
    {
        // Any result with a down pauses the buff, whoever went down.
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
