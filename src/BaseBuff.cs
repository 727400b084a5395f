/*
 * Models a timed status effect on a character, driven by an external tick loop. The constructor
 * stores the target, its buff data, its ability list and an optional exit callback. OnEnter stamps
 * the start time, tells the current UI panel, plays the buff's sequence and applies the status to
 * the target. Each OnUpdate, unless paused, advances RunningTime by the round delta and calls
 * OnExit once Duration is reached. OnExit notifies the UI, applies any skill cooldown, clears the
 * status and then runs the exit callback. Duration is read lazily from the ability list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Evdebex.Skill;

public class BaseBuff : BuffObject
{
    #region Field
    /// <summary>
    /// Fixed at construction; every status, effect and cooldown call goes to this character.
    /// </summary>
    protected Character _target;
    /// <summary>
    /// Filled in the constructor when a target exists; the opponent property retries the lookup
    /// while this is still null.
    /// </summary>
    protected Character _opponent;
    protected BuffItemData _buffItemData;
    protected List<SkillAbilityItemData> _abilitys;
    protected GameObject textEffectObj;
    #endregion

    #region ITickRunnable
    protected float _runningTime = 0;
    protected float _duration = 0;
    protected bool _paused = false;

    /// <summary>
    /// Bit flags, so one buff can name several removal triggers at once by combining values with |.
    /// </summary>
    [System.Flags]
    public enum RemoveFlag
    {
        None        = 0x0,
        OnRoundEnd  = 0x1,
        OnDown      = 0x2,
    }
    #endregion

    #region RunningProperty
    protected float _enterTime;
    protected Action<BaseBuff> onExitCallback;
    #endregion

    public BaseBuff(Character target, BuffItemData data, List<SkillAbilityItemData> abilitys, Action<BaseBuff> onExit = null)
    {
        _target = target;
        _buffItemData = data;
        _abilitys = abilitys;
        _runningTime = 0;
        _duration = 0;
        _paused = false;

        onExitCallback = onExit;

        if (target != null)
        {
            // Looked up once here so later reads of the opponent property normally skip
            // GameManager.
            _opponent = GameManager.GetOpponent(target);
        }
    }

    #region Property
    public float RunningTime
    {
        get
        {
            return _runningTime;
        }
        protected set
        {
            // Clamping keeps elapsed time within 0..Duration. For example, with Duration 3, adding
            // 0.2 to 2.9 stores 3 rather than 3.1, so the >= test in OnUpdate is met exactly.
            _runningTime = Mathf.Clamp(value, 0, Duration);
        }
    }

    public bool isTextSpawned
    {
        get
        {
            if (textEffectObj == null)
                return false;

            return PoolExtension.IsSpawned(PoolExtension.PoolName.RoundEffect, textEffectObj);
        }
    }

    public override float RemainTime
    {
        get
        {
            return Mathf.Clamp(Duration - RunningTime, 0, Duration);
        }
    }

    public override float RemainTimeNorm
    {
        get
        {
            // A non-positive Duration is replaced by Mathf.Epsilon to avoid dividing by zero.
            // Because _duration is then no longer 0, the lazy ability lookup in Duration stops
            // running.
            if (Duration <= 0) Duration = Mathf.Epsilon;
            return Mathf.Clamp( RunningTime / Duration, 0, 1);
        }
    }

    public virtual string GetRemainTimeString()
    {
        return Mathf.CeilToInt(RemainTime).ToString();
    }

    private bool IsPlayer
    {
        get
        {
            return GameManager.IsPlayer(_target);
        }
    }

    public override float Duration
    {
        get
        {
            // Zero acts as "not loaded yet". If the ability list has no matching entry,
            // GetAbilityValue returns 0 and the lookup repeats on every read.
            if (_duration == 0)
            {
                // Bleeding buffs take their length from the duration ability; every other type
                // uses the buffeffect ability.
                if (_buffItemData.MainAbilityType == SkillAbilityType.bleeding)
                    _duration = GetAbilityValue(SkillAbilityType.duration);
                else
                    _duration = GetAbilityValue(SkillAbilityType.buffeffect);
            }
            return _duration;
        }
        set
        {
            _duration = value;
        }
    }

    public bool isStarted
    {
        get
        {
            // Strictly greater, so this is false in the same frame OnEnter ran and true from a
            // later frame. Before OnEnter, _enterTime is 0.
            return Time.time > _enterTime;
        }
    }

    /// <summary>
    /// Subclasses override this to narrow when the buff is removed; the base buff is removed on
    /// both round end and down.
    /// </summary>
    public virtual RemoveFlag removeFlags
    {
        get
        {
            return RemoveFlag.OnRoundEnd | RemoveFlag.OnDown;
        }
    }

    public bool removeOnRoundEnd
    {
        get
        {
            return CheckRemoveFlag(RemoveFlag.OnRoundEnd);
        }
    }

    public bool removeOnDown
    {
        get
        {
            return CheckRemoveFlag(RemoveFlag.OnDown);
        }
    }

    public bool CheckRemoveFlag(RemoveFlag check)
    {
        // True if any bit of check is set. For example, passing OnRoundEnd | OnDown returns true
        // even when only one of them is enabled.
        return (removeFlags & check) != RemoveFlag.None;
    }

    public override Character target
    {
        get
        {
            return _target;
        }
    }

    public Character opponent
    {
        get
        {
            if (_opponent == null && target != null)
            {
                _opponent = GameManager.GetOpponent(target);
            }

            return _opponent;
        }
    }

    public override BuffItemData buffItemData
    {
        get
        {
            return _buffItemData;
        }
    }

    public bool Paused
    {
        get
        {
            return _paused;
        }
        set
        {
            _paused = value;
        }
    }
   
    protected bool _playEffectStatus = false;
    public bool PlayEffectStatus
    {
        get
        {
            return _playEffectStatus;
        }
        set
        {
            _playEffectStatus = value;
            // Setting the flag also pushes it to the target's effect for this buff ID, when both
            // target and data exist.
            if (_target != null && _buffItemData != null)
                _target.PlayEffectStatus(_buffItemData.BuffID, value);
        }
    }

    public SkillAbilityType MainAbilityType
    {
        get
        {
            if (_buffItemData == null)
                return SkillAbilityType.unknown;

            return _buffItemData.MainAbilityType;
        }
    }

    public int GroupId
    {
        get
        {
            if (_buffItemData == null)
                return 0;

            return _buffItemData.GroupID;
        }
    }

    string EffectName
    {
        get
        {
            if (_buffItemData == null)
                return string.Empty;

            // The player's character uses the PC effect name and any other character uses the NPC
            // one.
            return IsPlayer ? _buffItemData.EffectNamePC : _buffItemData.EffectNameNPC;
        }
    }
    #endregion // Property

    #region Buff execute
    public virtual void OnEnter()
    {
        if (_buffItemData == null)
            return;
        // Recorded before the sequence starts so isStarted measures from this moment.
        _enterTime = Time.time;
        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnAddBuff", this);

        OnSeqStart();
        ApplyStatus(_buffItemData);
    }

    private void OnApplySkillCooltime()
    {
        if (_buffItemData == null)
            return;

        // Runs on exit. Movement-type buffs trigger the MotionBuff cooldown priority, shock
        // triggers the Shock priority, and other types trigger none.
        switch (_buffItemData.MainAbilityType)
        {
            case SkillAbilityType.resurrection:
            case SkillAbilityType.speedchange:
            case SkillAbilityType.invincibility:
            case SkillAbilityType.stealth:
            case SkillAbilityType.bleeding:
                target.ApplySkillCooltime(SkillPrioritiesType.MotionBuff);
                break;
            case SkillAbilityType.shock:
                target.ApplySkillCooltime(SkillPrioritiesType.Shock);
                break;
            default:
                break;
        }
    }

    public virtual void OnSeqStart()
    {
        if (!CheckPlaySequence())
            return;

        // OnSeqEnd is passed as the sequence's completion callback; subclasses override it to
        // react when playback finishes.
        MonoSingleton<SequenceManager>.instance.Play(_buffItemData.SequenceName, _target, GameManager.GetOpponent(_target), OnSeqEnd);
    }

    public virtual void OnSeqEnd(WellFired.USSequencer sequencer)
    {
        
    }

    public virtual void OnExit()
    {
        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnRemoveBuff", this);
        OnApplySkillCooltime();

        // The exit callback runs after the target's status is cleared but before RunningTime is
        // reset, so it still sees the final elapsed time.
        ResetStatus(_buffItemData);

        if (onExitCallback != null)
            onExitCallback(this);

        RunningTime = 0;
    }

    public virtual void OnUpdate()
    {
        // While paused, time does not advance, so the buff cannot expire.
        if (Paused) return;

        RunningTime += GameTime.deltaRoundTime;

        if (RunningTime >= Duration)
            OnExit();
    }

    public virtual void OnAttackResult(AttackResult result)
    {

    }

    public virtual void Reset()
    {

    }

    public float GetAbilityValue(SkillAbilityType type)
    {
        if (_abilitys == null || _abilitys.Count == 0)
            return 0;

        // Null entries are skipped and the first matching type wins. A missing type and a stored
        // value of 0 both return 0.
        for (int i = 0; i < _abilitys.Count; ++i)
        {
            if (_abilitys[i] == null)
                continue;

            SkillAbilityItemData item = _abilitys[i];
            if (item.AbilityType == type)
                return item.AbilityValue;
        }

        return 0;
    }
    #endregion // Buff execute

    #region Private
    protected bool CheckPlaySequence()
    {
        // The && binds tighter than ||, so the round-time test applies only while a round is
        // running. Playback is skipped when remaining round time is at or below the buff's
        // sequence delay.
        if (_buffItemData == null || string.IsNullOrEmpty(_buffItemData.SequenceName) ||
            !MonoSingleton<SequenceManager>.instance.IsExist(_buffItemData.SequenceName) ||
            GameManager.rounding && GameTime.leftRoundTime <= _buffItemData.DelaySequenceTime)
            return false;

        return true;
    }

    protected virtual void ApplyStatus(BuffItemData data)
    {
        if (target == null || data == null)
            return;

        _target.ApplyStatus(data.BuffID, data.AnimName, EffectName);
        UIRoot.Broadcast("OnResumeForCutscene");
    }

    protected void OnShowTextEffect(BuffItemData data)
    {
        if (target.isPlayingMegaPunch) return;
    }

    protected IEnumerator OnDelayText(BuffItemData data)
    {
        if (target == null || data == null)
            yield break;

        Character opponent = GameManager.GetOpponent(target);

        // Polls each frame until neither fighter is showing buff text, then waits 0.2 seconds so
        // texts do not overlap.
        while (target.isBuffTextSpawned || (opponent != null && opponent.isBuffTextSpawned) )
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);

        OnShowTextEffect(data);
    }

    protected virtual void ResetStatus(BuffItemData data)
    {
        if (target == null || data == null)
            return;

        _target.ResetStatus(data.BuffID);
    }
    #endregion // Private
}
