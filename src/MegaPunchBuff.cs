/// <summary>
/// Runs a mega punch production list as a timed super armor buff, not a committed attack: it never
/// reports attacking or success and never blocks commands. Start loads the remaining time from a
/// passive ability, Update counts it down while a round is running, and End is refused until that
/// time reaches zero. Super armor hits shorten the time, and a mega punch that lands on the boxer
/// stops the buff outright.
/// </summary>
public class MegaPunchBuff : MegaPunchHandler
{
    protected static readonly string poolName = "GroggyEffect";
    protected static readonly string prefabName = "Megapunch_superarmor";

    protected UnityEngine.Transform effectInstance;
    protected ColorEffect colorEffect;

    /// <summary>
    /// Null means the buff is not running; a value is the super armor time left, in seconds.
    /// </summary>
    private float? leftTime;

    public MegaPunchBuff(Character boxer)
        : base(boxer)
    {
        colorEffect = boxer.colorEffect;
    }

    public override bool isSuperArmor
    {
        get
        {
            return leftTime.HasValue && leftTime > 0f;
        }
    }

    public override bool isAttacking
    {
        get
        {
            return false;
        }

        protected set
        {

        }
    }

    public override bool blockCommands
    {
        get
        {
            return false;
        }
    }

    public override bool isSuccess
    {
        get
        {
            return false;
        }

        protected set
        {

        }
    }

    public override float superArmorTime
    {
        get
        {
            return target.GetPassiveSkillExecuteAbility(Evdebex.Skill.SkillAbilityType.SKILL_SUPER_ARMOR_LAUNCH_TIME);
        }
    }

    public override float superArmorLeftTime
    {
        get
        {
            return leftTime.HasValue ? leftTime.Value : 0f;
        }
    }

    public override void Start()
    {
        // Set before base.Start so that, if Next finds the list already exhausted and calls End,
        // the time guard in End keeps the buff alive.
        leftTime = superArmorTime;

        base.Start();

        if (target.superArmorSkill != null)
            target.superArmorSkill.Start(true);
    }

    public override void End()
    {
        if (!isPlaying) return;
        // While time remains, reaching the end of the production list does not end the buff;
        // Update calls End again once the time runs out.
        if (leftTime.HasValue && leftTime > 0f) return;

        base.End();

        leftTime = null;

        if (target.superArmorSkill != null)
            target.superArmorSkill.End(true);
    }

    public override void Stop()
    {
        base.Stop();

        leftTime = null;

        if (target.superArmorSkill != null)
            target.superArmorSkill.End(true);
    }

    public override void Update()
    {
        // Time stands still outside a running round and while no buff is active.
        if (!leftTime.HasValue || !GameManager.rounding) return;

        leftTime = UnityEngine.Mathf.Max(0f, leftTime.Value - GameTime.deltaTime);
        if (leftTime > 0f)
            return;

        End();
    }

    public override void OnSeqFinished(WellFired.USSequencer seq)
    {
        base.OnSeqFinished(seq);

        // Idles the boxer after each sequence, on top of the base handling.
        target.IdleSafely();
    }

    public override void OnAttackResult(AttackResult result)
    {
        // Only results in which this buff's boxer was struck matter.
        if (result.target != target) return;

        if (result.type == AttackResultType.MegaPunch)
        {
            Stop();
            
        }
        else if (result.type == AttackResultType.SuperArmor)
        {
            if (target.superArmorSkill != null)
            {
                target.superArmorSkill.ApplySuperArmorHit();
                var curAttack = result.hitter.curAttack;
                if (curAttack != null)
                {
                    // Each super armor hit cuts the time by the handler value for the attack type:
                    // 5 s left and a 1.5 handler leave 3.5. The result is clamped at zero, and
                    // Update then ends the buff on its next tick.
                    float superArmorHandler = AttackAttributeTable.GetSuperArmorHandler(curAttack.type);
                    if (superArmorHandler > 0f)
                        leftTime = UnityEngine.Mathf.Max(0f, leftTime.Value - superArmorHandler);
                }
            }
        }
    }

    protected override void ProcApplyResult()
    {
        // Counts only the boxer's own success, with no opponent or score entries.
        target.gameResultAttribute.megaPunchSuccessfulCount++;
    }
}
