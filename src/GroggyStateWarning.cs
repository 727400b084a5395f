/*
 * Runs the timed warning stage. Entering sets stateActiveTime from a constant that is read once
 * and cached, enables clinching, plays a player- or NPC-specific sequence and shows a debuff icon;
 * leaving undoes these. Each frame the state moves to Dangerous if the meter is full, or back to
 * Normal once stateActiveTime is at or below zero. Opponent hits add to the meter, while this
 * character's own hits and the opponent's blocked or missed attacks shorten the time. A clinch or
 * mega punch resets both meter and time.
 */
using UnityEngine;

using Marlboro;
using Marlboro.Security;
using Marlboro.Constants;
using Marlboro.Xml;
using Evdebex.Skill;


public class GroggyStateWarning : GroggyStateBase {
    /// <summary>
    /// Stays null until the first OnEnter; reading RemainTimeNorm before then throws, since Value
    /// on an empty nullable throws.
    /// </summary>
    float? _GroggyTime;

    public GroggyStateWarning (Character c) : base(c) {
        buffItemData = new BuffItemData();
        buffItemData.hasIcon = true;
        buffItemData.IconName = "PH2_Buff_ico_000";
        buffItemData.BuffType = Evdebex.Skill.BuffType.Debuff;
    }

    public override GroggyState state { get { return GroggyState.Warning; } }

    public override void Update(GroggyStateSystem groggySystem) {
        base.Update(groggySystem);

        GroggyState newState = CheckState();
        if (newState != state) {
            groggySystem.ChangeState(newState);
        }
    }

    /// <summary>
    /// With _GroggyTime 5 and stateActiveTime 2 this gives 1 − 2/5 = 0.6. Right after OnEnter, when
    /// the two are equal, it gives 0.
    /// </summary>
    public override float RemainTimeNorm {
        get { return Mathf.Clamp((float)((ev_float)1f - stateActiveTime / (ev_float)_GroggyTime.Value), 0f, 1f); }
    }

    /// <summary>
    /// The meter is checked first, so a full meter goes to Dangerous even if the time also reached
    /// zero.
    /// </summary>
    protected override GroggyState CheckState() {
        if (isMeterFull) {
            return GroggyState.Dangerous;
        } else if (stateActiveTime <= (ev_float)0f) {
            return GroggyState.Normal;
        }

        return state;
    }
    /// <summary>
    /// Applies only while isActiveTime holds and clamps at zero. Callers pass negative amounts, so
    /// 3 − 4 gives 0, and CheckState then returns Normal unless the meter is full.
    /// </summary>
    void CalculateActiveTime(float val) {
        if (isActiveTime) {
            stateActiveTime += (ev_float)val;
            if (stateActiveTime < (ev_float)0f) {
                stateActiveTime = (ev_float)0f;
            }
        }
    }

    public override void OnEnter() {
        OnReset();

        // Lazily cached, so later changes to the constant are not picked up by this instance.
        if( !_GroggyTime.HasValue )
            _GroggyTime = (float)Marlboro.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_WARNING_ACTIVE);
        stateActiveTime = (ev_float)_GroggyTime.Value;

        // Paired with SetClinchEnable(false) in OnLeave.
        _target.SetClinchEnable(true);

        if (GameManager.IsPlayer(_target)) {
            MonoSingleton<SequenceManager>.instance.Play("State_Groggywarning_PC", _target, GameManager.GetOpponent(_target));
        } else {
            MonoSingleton<SequenceManager>.instance.Play("State_Groggywarning_NPC", _target, GameManager.GetOpponent(_target));
        }

        // Set before the OnAddBuff broadcast, which passes this object to the current panel.
        target = _target;
        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnAddBuff", this);
        UIRoot.Broadcast("OnResumeForCutscene");	// 특수 처리

        // Tells the opponent that this character entered Warning.
        Character opponent = GameManager.GetOpponent(_target);
        opponent.OnActiveGroggyNotice(state);
    }
    public override void OnLeave() {
        OnReset();

        _target.SetClinchEnable(false);
        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnRemoveBuff", this);
    }
    /// <summary>
    /// Also stops the warning sequence layer. OnEnter calls this before Play, so the stop cannot
    /// cut off the sequence it then starts.
    /// </summary>
    public override void OnReset () {
        meterValue = 0f;
        stateActiveTime = (ev_float)0f;
        MonoSingleton<SequenceManager>.instance.Stop(SequenceManager.LayerNameGroggyWarning);
    }

    /// <summary>
    /// This character's own results count only while isActiveTime holds; the opponent's results
    /// always count.
    /// </summary>
    public override void OnAttackResult(AttackResult result) {
        if (isActiveTime && result.hitter == _target) {
            OnOffense(result);
        } else if (result.hitter != _target) {
            OnDefence(result);
        }
    }
    /// <summary>
    /// A clinch clears meter and time, so the next check returns to Normal unless the meter is
    /// full. A landed or damaging hit shortens the time by a per-attack amount, and other attack
    /// types take off 0.
    /// </summary>
    void OnOffense(AttackResult result) {
        float subStateActiveTime = 0;
        if (result.type == AttackResultType.Clinch) {
            OnReset();
        } else if (result.isHit || result.isDamaged) {
            switch (result.hitter.curAttack.type) {
                case AttackType.Jab: subStateActiveTime = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_WARNING_ACTIVE_TIME_JAB); break;
                case AttackType.Hook: subStateActiveTime = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_WARNING_ACTIVE_TIME_HOOK); break;
                case AttackType.Uppercut: subStateActiveTime = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_WARNING_ACTIVE_TIME_UPPERCUT); break;
                /* not use */
                default: subStateActiveTime = 0f; break;
            }
            CalculateActiveTime(-subStateActiveTime);
        }
    }
    /// <summary>
    /// Blocks and perfect blocks share one constant and misses use another; only landed or damaging
    /// hits raise the meter.
    /// </summary>
    void OnDefence(AttackResult result) {
        if (result.type == AttackResultType.MegaPunch) {
            OnReset();
        } else if (result.type == AttackResultType.Block || result.type == AttackResultType.PerfectBlock) {
            float subStateActiveTime = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_WARNING_ACTIVE_TIME_HOOK_UPPER);
            CalculateActiveTime(-subStateActiveTime);
        } else if (result.type == AttackResultType.Miss) {
            float subStateActiveTime = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_WARNING_ACTIVE_TIME_MISS);
            CalculateActiveTime(-subStateActiveTime);
        } else if (result.isHit || result.isDamaged) {
            float addMeterValue = GetAddMeter(result.hitter.curAttack.type);
            meterValue += addMeterValue;
        }
    }

    float GetAddMeter(AttackType attack) {
        float addMeterValue = 0f;

        switch (attack) {
            case AttackType.Jab: addMeterValue = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_WARNING_METER_VALUE_JAB); break;
            case AttackType.Hook: addMeterValue = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_WARNING_METER_VALUE_HOOK); break;
            case AttackType.Uppercut: addMeterValue = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_WARNING_METER_VALUE_UPPERCUT); break;
            /* not use */
            default: addMeterValue = 0f; break;
        }

        return addMeterValue;
    }

    #region ForCalculateNormalMeter
    /// <summary>
    /// Predicts, without changing anything, whether this attack's warning meter amount would bring
    /// the meter to MeterValueMax.
    /// </summary>
    public override bool ShouldGroggyOnDamage(AttackType attack) {
        float addMeter = GetAddMeter(attack);
        return (meterValue + addMeter >= MeterValueMax);
    }
    #endregion
}
