/*
 * Tracks the groggy meter while a character is in the normal stage. Each opposing hit or damaging
 * hit adds a per-attack amount from the constant table and arms a delay. Once that delay has run
 * out, Update drains the meter at a constant rate each frame. Update also asks CheckState for the
 * next state and hands any change to the owning GroggyStateSystem, which means Warning once the
 * meter is full. Entering resets meter and delay and notifies the opponent, and a mega punch
 * against the character clears both.
 */
using UnityEngine;

using Marlboro;
using Marlboro.Security;
using Marlboro.Constants;
using Marlboro.Xml;
using Marlboro.Stat;
using Marlboro.MatchRound;

public class GroggyStateNormal : GroggyStateBase {
    ev_float delay;
    /// <summary>
    /// Drain rate per second: UpdateMeter multiplies it by the frame's deltaTime, so a rate of 10
    /// over a 0.5 s frame takes 5 off the meter.
    /// </summary>
    ev_float meterConsumeValue = (ev_float)(float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_NORMAL_METER_CONSUME_VALUE);
    /// <summary>
    /// Hold-off time copied into delay by each landed or damaging opposing hit.
    /// </summary>
    ev_float delayValue = (ev_float)(float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_NORMAL_METER_DELAY_TIME);

    public GroggyStateNormal (Character c) : base(c) {}

    public override GroggyState state { get { return GroggyState.Normal; } }

    /// <summary>
    /// The state check reads the meter before this frame's drain.
    /// </summary>
    public override void Update(GroggyStateSystem groggySystem) {
        base.Update(groggySystem);

        GroggyState newState = CheckState();
        if (newState != state) {
            groggySystem.ChangeState(newState);
        }

        if (isDelayTime()) {
            UpdateMeter();
        }
    }

    /// <summary>
    /// Returns true only when no delay is pending. A frame that counts the delay down, including
    /// the one that reaches zero, returns false. Example: with delay 0.1 and deltaTime 0.3, delay
    /// is clamped to 0 and the call returns false; the next frame returns true and draining starts.
    /// </summary>
    bool isDelayTime() {
        if (delay > (ev_float)0f) {
            delay -= (ev_float)GameTime.deltaTime;
            if (delay <= (ev_float)0f) {
                delay = (ev_float)0f;
            }

            return false;
        } else {
            return true;
        }
    }
    /// <summary>
    /// Clamps at zero and leaves a meter already at or below zero untouched.
    /// </summary>
    void UpdateMeter() {
        if (meterValue > 0f) {
            meterValue = (float)((ev_float)meterValue - (ev_float)GameTime.deltaTime * meterConsumeValue);
            if (meterValue <= 0f) {
                meterValue = 0f;
            }
        }
    }

    protected override GroggyState CheckState() {
        if (isMeterFull) {
            return GroggyState.Warning;
        }
        return GroggyState.Normal;
    }

    public override void OnEnter() {
        OnReset();

        Character opponent = GameManager.GetOpponent(_target);
        opponent.OnActiveGroggyNotice(state);
    }
    public override void OnLeave() {
        OnReset();
    }
    public override void OnReset () {
        meterValue = 0f;
        stateActiveTime = (ev_float)0f;
        delay = (ev_float)0f;
    }

    /// <summary>
    /// The character's own attack results are ignored; only the opponent's change the meter.
    /// </summary>
    public override void OnAttackResult(AttackResult result) {
        if( result.hitter == _target ) { /* ignore */
            return;
        }

        float addMeterValue = 0f;
        // A mega punch clears meter and delay and adds nothing. A landed or damaging hit restarts
        // the delay and adds the per-attack amount. Any other result adds 0.
        if (result.type == AttackResultType.MegaPunch) {
            OnReset();
        } else if (result.isHit || result.isDamaged) {
            delay = delayValue;
            switch (result.hitter.curAttack.type) {
                case AttackType.Jab: addMeterValue = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_NORMAL_METER_VALUE_JAB); break;
                case AttackType.Hook: addMeterValue = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_NORMAL_METER_VALUE_HOOK); break;
                case AttackType.Uppercut: addMeterValue = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_NORMAL_METER_VALUE_UPPERCUT); break;
                /* not use */
                default: addMeterValue = 0f; break;
            }
        }
        // No upper clamp here; isMeterFull in CheckState decides when the total counts as full.
        meterValue += addMeterValue;
    }
}
