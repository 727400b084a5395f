/*
 * Owns a character's three groggy states and forwards per-frame updates and attack results to the
 * current one, starting with Normal. States request transitions through ChangeState, which leaves
 * the old state, enters the new one and then raises OnStateChange. The system also reacts to the
 * opponent's state. When the opponent becomes Dangerous, this character gets temporary stat levels
 * and a slowed global time scale, and OnDeactiveGroggyNotice undoes both. Round end, game end and
 * this character's knockdown reset to Normal with a time scale of 1.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Marlboro;
using Marlboro.Constants;
using Evdebex.Skill;
using Marlboro.Replay;
using Marlboro.MatchRound;
using Marlboro.Xml;
using Marlboro.Stat;

public class GroggyStateSystem : CharacterComponent, RoundEventHandler, MatchEventHandler {
    /// <summary>
    /// Invoked with the owning character and the new state after each transition that finds a
    /// handler.
    /// </summary>
    public Action<Character, GroggyState> OnStateChange;

    GroggyStateBase current;
    /// <summary>
    /// Lookup for ChangeState; a state with no entry, such as Invalid, makes ChangeState do
    /// nothing.
    /// </summary>
    Dictionary<GroggyState, GroggyStateBase> states;

    bool _isGroggyHitCancel;

    public GroggyStateSystem(Character c) : base(c) {
        states = new Dictionary<GroggyState, GroggyStateBase> {
			{ GroggyState.Normal, new GroggyStateNormal(c) },
			{ GroggyState.Warning, new GroggyStateWarning(c) },
			{ GroggyState.Dangerous, new GroggyStateDangerous(c) }
		}; 
        current = states[GroggyState.Normal];
    }

    public bool isGroggyHitCancel { get { return _isGroggyHitCancel; } set { _isGroggyHitCancel = value; } }
    public bool isWarning { get { return current != null && current.state == GroggyState.Warning; } }
    public bool isGroggy { get { return current != null && current.state == GroggyState.Dangerous; } }


    public override void OnDestory() {
        base.OnDestory();
        states.Clear();
    }

    public override void Update() {
        // Nothing advances while paused or outside a round, so meters and timers stay frozen then.
        if(GameManager.paused || !GameManager.rounding) return;

        current.Update(this);
    }

    /// <summary>
    /// ChangeState runs even when Normal is already current, so OnLeave and OnEnter still fire,
    /// resetting the meter and notifying the opponent.
    /// </summary>
    public override void Reset() {
        SetBulletTime(false);
        
        ChangeState(GroggyState.Normal);
    }

    public void ExcuteGroggy() {
        ChangeState(GroggyState.Dangerous);
    }
    /// <summary>
    /// Acts only in the Dangerous state; visible chooses ShowEffect over HideEffect.
    /// </summary>
    public void GroggyEffect(bool visible) {
        if (!isGroggy) return;

        var groggyDanger = current as GroggyStateDangerous;
        if (groggyDanger != null) {
            if (!visible) {
                groggyDanger.HideEffect();
            } else {
                groggyDanger.ShowEffect();
            }
        }
    }
    public void GroggyRecovery() {
        if (!isGroggy) return;

        var groggyDanger = current as GroggyStateDangerous;
        if (groggyDanger != null) {
            groggyDanger.OnRecovery();
        }
    }

    /// <summary>
    /// Applied to this character when the opponent turns Dangerous. It sets the hit-cancel flag and
    /// overrides six select stats with temporary levels from the constant table.
    /// OnDeactiveGroggyNotice clears them with ResetTempLevel.
    /// </summary>
    void ChangeStats(){
        _target.isGroggyHitCancel = true;

		_target.stats.SetTempLevel( StatType.Jab_Select, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.JAB_SELECT_LEVEL) );
		_target.stats.SetTempLevel( StatType.Hook_Select, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.HOOK_SELECT_LEVEL) );
		_target.stats.SetTempLevel( StatType.Uppercut_Select, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.UPPERCUT_SELECT_LEVEL) );

		_target.stats.SetTempLevel( StatType.Flow_Select, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.FLOW_SELECT_LEVEL) );
		_target.stats.SetTempLevel( StatType.Guard_Select, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GUARD_SELECT_LEVEL) );
		_target.stats.SetTempLevel( StatType.MegaPunch_Select, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MEGAPUNCH_SELECT_LEVEL) );
    }
    
    public void ChangeState(GroggyState newState) {
        // While the intro tutorial is in use, every request becomes Invalid, which has no handler,
        // so the state never changes.
        if (MonoSingleton<IntroTutorialManager>.instance.use)
            newState = GroggyState.Invalid;

        GroggyStateBase newStateHandler = null;
        states.TryGetValue(newState, out newStateHandler);
        if (newStateHandler != null) {
            // Leave runs before the swap and enter after it, so the old state's cleanup happens
            // before the new state's setup.
            current.OnLeave();

            current = newStateHandler;
            newStateHandler.OnEnter();

			if( OnStateChange != null ) {
				OnStateChange( target, newState );
			}
        }
    }

    /// <summary>
    /// While the opponent is groggy, any real command from this character (anything but None or
    /// Idle) ends the slowdown; OnAttackEnd turns it back on.
    /// </summary>
    public override void OnCommand(CommandID cmd) {
        Character opponent = GameManager.GetOpponent(target);
        if (!opponent.isGroggy) {
            return;
        }

        if (cmd == CommandID.None || cmd == CommandID.Idle) {
            return;
        }

        SetBulletTime(false);
    }

    /// <summary>
    /// Results outside a round are dropped.
    /// </summary>
    public override void OnAttackResult(AttackResult result) {
        if (null != current && GameManager.rounding) {
            current.OnAttackResult(result);
        }
    }

    public override void OnAttackEnd() {
        Character oppent = GameManager.GetOpponent(target);

        if( !oppent.isGroggy ) {
            return;
        }

        SetBulletTime(true);
    }

    /// <summary>
    /// On uses the GROGGY_TIME_SCALE constant and off restores 1. The value goes into a static on
    /// TimeEx, so both characters' systems write the same setting.
    /// </summary>
    void SetBulletTime(bool on) {
        float timeScale = on ? (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_TIME_SCALE) : 1f;
        TimeEx.groggySystemTimeScale = timeScale;
    }

    /// <summary>
    /// Receives the opponent's newly entered state. Only Dangerous applies the stat overrides and
    /// slowdown, and it reports a target-effect replay action for the opponent, the character other
    /// than _target.
    /// </summary>
    public void OnActiveGroggyNotice(GroggyState opponentState) {
        if( opponentState == GroggyState.Dangerous ) {
            ChangeStats();
		    SetBulletTime(true);

            GameManager.instance.OnReplayListener(GameManager.IsPlayer(_target) ? GameManager.enemy : GameManager.player,
                                                    ACTION_TYPE.GroggyTargetEffect);
        }
    }
    /// <summary>
    /// Undoes ChangeStats and the slowdown. The null checks skip the stat reset when the character
    /// or its stats are absent, but the time scale and replay event still run.
    /// </summary>
    public void OnDeactiveGroggyNotice(GroggyState opponentState) {
        if( opponentState == GroggyState.Dangerous ) {
            if (null != _target && _target.stats != null) {
                _target.stats.ResetTempLevel();
                _target.isGroggyHitCancel = false;
                _target.ResetAttackSpeed();
            }

            SetBulletTime(false);
            GameManager.instance.OnReplayListener(_target, ACTION_TYPE.GroggyStateEnd);
        }
    }

    #region EventHandler
    public void OnRoundEnd() {
        Reset();
    }
    /// <summary>
    /// Only this character's own knockdown resets it; the opponent going down leaves the state
    /// alone.
    /// </summary>
    public override void OnHitDown(Character downer) {
        if( downer == _target ) {
            Reset();
        }
    }
	public void OnRoundStart() {
	    
	}
    /// <summary>
    /// The condition reduces to: this character threw the mega punch, or a mega punch hit. OnLeave
    /// then runs on the current state without replacing it, so its leave-time cleanup happens while
    /// it stays current.
    /// </summary>
    public override void OnMegaPunchEnd (Character hitter) {
        if( hitter == _target || (hitter != _target && GameManager.instance.isMegaPunchHit)) {
            current.OnLeave();
        }
    }
	public void OnRoundResumeAfterDown() {
	}

    public void OnStartGame(Marlboro.MatchRound.MatchType matchType) {

    }
    public void OnEndGame() {
        Reset();
    }
    #endregion
    #region ForCalculateNormalMeter
    /// <summary>
    /// Delegates to the current state and returns false when there is none.
    /// </summary>
    public bool ShouldGroggyOnDamage(AttackType attack) {
        return (null != current && current.ShouldGroggyOnDamage(attack));
    }
    #endregion
}
