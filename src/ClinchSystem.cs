/*
 * Runs one character's side of a clinch: a countdown kept in the FSM float clinchTime, key presses
 * that shorten it, a delayed clinch block, and the enable state of the clinch button. Activate
 * starts the countdown and records whether this character is the hitter. While a round runs,
 * Update first advances any reserved block; otherwise it ticks the clinch down, reads input and
 * sets the animation speed. Stop and Reset zero the countdown, clear the block reservation and
 * raise OnEnd, which is how listeners learn the clinch is over. Round and match events reset the
 * component or enable it again.
 */
using HutongGames.PlayMaker;
using Marlboro;
using Marlboro.MatchRound;
using Evdebex.Skill;
using Marlboro.StringTable;
using Marlboro.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClinchSystem : CharacterComponent, RoundEventHandler, MatchEventHandler
{
    public Action OnActivate;
    public Action OnEnd;
    public bool isReservationClinchBlock;
    private float reservationDeltaTime = 0;

    public ClinchSystem (Character c) : base (c)
    {
        // The FSM float is fetched once here; when it is null the getter reads 0 and the setter
        // ignores writes, so isClinching stays false.
        _clinchTime = target.fsm.FsmVariables.GetFsmFloat (varName);
        isReservationClinchBlock = false;
    }


    protected float _animSpeed = 1.0f;

    protected HutongGames.PlayMaker.FsmFloat _clinchTime;
    protected float lastInputTime;
    protected string animName;
    protected bool isHitter;
    protected static readonly string varName = "clinchTime";
    protected static readonly float minAnimSpeed = 1.0f;
    protected static readonly float maxAnimSpeed = 5.0f;
    protected static readonly float kInputTime = 0.1f;

    protected float animSpeed {
        get {
            return _animSpeed;
        }
        set {
            // The upper bound comes from Constants.ClinchAnimationSpeed when that singleton exists
            // and is 5 otherwise; the lower bound is 1. E.g. with no Constants, setting 8 stores 5
            // and setting 0.5 stores 1.
            float maxAnimSpeed = MonoSingleton<Constants>.instance != null ? MonoSingleton<Constants>.instance.ClinchAnimationSpeed : ClinchSystem.maxAnimSpeed;
            _animSpeed = Mathf.Clamp (value, minAnimSpeed, maxAnimSpeed);
        }
    }

    public bool isClinching { get { return clinchTime > 0; } }
    public override bool enabled { get { return _enabled; } }
    public bool isTriedToClinch { get { return isHitter; } }

    public float clinchTime {
        get { return _clinchTime != null ? _clinchTime.Value : 0; }
        protected set {
            if (_clinchTime != null) {
                // Negative values are stored as 0, so subtracting more than remains ends the
                // clinch instead of going below zero.
                _clinchTime.Value = Mathf.Max (0, value);
            }
        }
    }

    public static string GetClinchingAnimName (bool hitter)
    {
        return hitter ? "Clinch_Hold" : "Clinch_Struggle";
    }

    public static string GetClinchPushAnimName (bool hitter)
    {
        return hitter ? "Clinch_Pushed" : "Clinch_Push";
    }

    bool UpdateClinchBlock ()
    {
        if (isReservationClinchBlock == false) {
            return false;
        }

        // Time is added only after the check, so the block fires on the first Update after at
        // least 0.2 seconds have built up. It then stops this side and the opponent's clinch and
        // plays the ClinchBlock effect.
        if (reservationDeltaTime >= 0.2f) {
            Stop ();

            Character ch = GameManager.GetOpponent (target);
            if (ch != null) {
                ch.ClinchStop ();
            }

            isReservationClinchBlock = false;
            reservationDeltaTime = 0;

            ShowEffect (SkillAbilityType.ClinchBlock);
            return true;
        }
        reservationDeltaTime += GameTime.deltaTime;
        return false;
    }

    bool UpdateClinching ()
    {
        if (isClinching == false || GameManager.paused == true) {
            return false;
        }

        clinchTime -= GameTime.deltaTime;
        UpdateInputs ();
        UpdateAnimSpeed ();

        return true;
    }

    public override void Update ()
    {
        if (!GameManager.rounding)
            return;

        // When a block fires, this frame's work ends there and the countdown is not advanced.
        if (UpdateClinchBlock ()) {
            return;
        }

        if (UpdateClinching ()) {
            return;
        }
    }

    void UpdateInputs ()
    {
        bool isPlayer = GameManager.IsPlayer (target);

        // The condition holds for the player's component when the player is not the hitter, and
        // for the non-player's component when it is. So when the non-player starts the clinch, one
        // key press or touch shortens both sides' countdowns.
        if ((isPlayer && !isHitter) ||
            (!isPlayer && isHitter)) {
            if (Input.anyKeyDown || Input.touchCount > 0) {
                Recovery ();
            }
        }
    }


    public void Recovery ()
    {
        if (!isClinching)
            return;

        // Each input subtracts the amount from GameLogicFunc and raises the speed to its maximum;
        // UpdateAnimSpeed drops it back to 1 once 0.1 seconds of real time pass without input.
        float reducedDuration = GameLogicFunc.CalcClinchReducedTime ();
        clinchTime -= reducedDuration;

        lastInputTime = Time.realtimeSinceStartup;

        animSpeed = MonoSingleton<Constants>.instance != null
                    ? MonoSingleton<Constants>.instance.ClinchAnimationSpeed
                    : ClinchSystem.maxAnimSpeed;
    }

    public void Activate (bool hitter)
    {
        // Requires Constants.instance to be present, since the duration is read from it directly.
        clinchTime = MonoSingleton<Constants>.instance.ClinchDuration;
        isHitter = hitter;
        animName = GetClinchingAnimName (hitter);

        OpponentGroggyStop ();

        // Only the clinched side, not the hitter, can reserve a block, and only with a positive
        // duration and a passing CheckClinchBlock. The clinch indicator is then sent only to a
        // clinched player who has no block reserved.
        isReservationClinchBlock = (!isHitter && clinchTime > 0) && GameLogicFunc.CheckClinchBlock (target);
        reservationDeltaTime = 0;

        /// 클린치 indicator
        bool isPlayer = GameManager.IsPlayer (target);
        if (!isReservationClinchBlock && !isHitter && isPlayer) {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel ("OnClinch");
        }
        isClinchAppearSkill = false;

        if (OnActivate != null) {
            OnActivate ();
        }

    }

    void ProcClinchDebuff ()
    {
        bool enable = target.GetPassiveSkillExecuteAbility (SkillAbilityType.ClinchDebuff) > 0;
        if (!enable) {
            return;
        }

        if (!target.RemoveBuffFromType (BuffType.CLIENT, BuffTarget.CLIENT)) {
            return;
        }

        if (GameManager.IsPlayer (target)) {
            string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("InGameRound_FeedbackGuide_DebuffClear");
            UISystemMessage.instance.Write (message, 2f, 1.5f, (UISystemMessage.EndEventHandler)null);
        }
    }


    bool _enabled;
    EffectObject effectInstance;

    public void ClinchEnable ()
    {
        if (target.isDown)
            return;

        SetEnable (true);
    }

    protected bool isClinchAppearSkill;

    /// <summary>
    /// The flag is kept even when a down target prevents enabling, so OnRoundStart can enable a
    /// skill-granted clinch button again.
    /// </summary>
    public void ApplyActiveSkillClinch (bool isActive)
    {
        if (isActive) {
            if (!target.isDown) {
                SetEnable (true);
            }
        } else {
            SetEnable (false);
        }
        isClinchAppearSkill = isActive;
    }

    /// <summary>
    /// Enabling also notifies AiManager and ends any groggy state on the opponent; disabling only
    /// notifies AiManager.
    /// </summary>
    public void SetEnable (bool enable)
    {
        _enabled = enable;

        ShowClinchButton (enable);

        if (enable) {
            AiManager.OnClinchEnabled (target);
            OpponentGroggyStop ();
        } else {
            AiManager.OnClinchDisabled (target);
        }
    }

    void ShowClinchButton (bool show)
    {
        if (!GameManager.IsPlayer (target)) {
            return;
        }

        // Outside a round the button can be hidden but not shown; OnRoundResumeAfterDown shows it
        // again if the component is still enabled.
        if (GameManager.rounding == false && show == true) {
            return;
        }
        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel ("OnClinchButtonEnable", show);
    }

    public void OnClinchTry ()
    {
        Reset ();
        OpponentGroggyStop ();
    }

    /// <summary>
    /// Unlike Reset, Stop keeps the hitter flag and the animation speed, and calls SetEnable(false)
    /// only if the component is enabled.
    /// </summary>
    public override void Stop ()
    {
        base.Stop ();

        clinchTime = 0;

        if (enabled) {
            SetEnable (false);
        }
        isReservationClinchBlock = false;
        reservationDeltaTime = 0;

        if (OnEnd != null) {
            OnEnd ();
        }
    }

    void OpponentGroggyStop ()
    {
        Character opponent = GameManager.GetOpponent (target);
        if (opponent != null && opponent.isGroggy) {
            opponent.GroggyStop ();
        }
    }

    void UpdateAnimSpeed ()
    {
        if (target == null || string.IsNullOrEmpty (animName))
            return;

        // update anim speed
        if (animSpeed > ClinchSystem.minAnimSpeed && Time.realtimeSinceStartup - lastInputTime >= ClinchSystem.kInputTime) {
            animSpeed = ClinchSystem.minAnimSpeed;
        }
        target.SetAnimSpeed (animName, animSpeed);
    }

    public override void Reset ()
    {
        clinchTime = 0.0f;
        animSpeed = 1.0f;
        isHitter = false;
        isReservationClinchBlock = false;
        reservationDeltaTime = 0;
        SetEnable (false);

        if (OnEnd != null) {
            OnEnd ();
        }
    }

    //
    // RoundEventHandler
    //

    public void OnRoundStart ()
    {
        if (isClinchAppearSkill) {
            SetEnable (true);
        }
    }

    public void OnRoundEnd ()
    {
        Reset ();
    }


    //
    // CallBack
    //

    public override void OnHitDown (Character downer)
    {
        base.OnHitDown (downer);

        // Resets only when the character passed in is this component's own target.
        if (downer == target) {
            Reset ();
        }
    }

    public void ShowEffect (string prefabName)
    {
        // An effect is shown only during an active clinch, and at most one instance is kept: any
        // existing instance is destroyed before a new one is created on the target.
        if (isClinching == false) {
            return;
        }

        if (effectInstance != null) {
            HideEffect ();
        }

        effectInstance = EffectObject.Create (target.gameObject, prefabName);
        if (effectInstance != null) {
            effectInstance.Play ();
        }
    }

    public void HideEffect ()
    {
        if (EffectObject.IsUsing (effectInstance)) {
            effectInstance.Destroy ();
        }
        effectInstance = null;
    }

    public void OnRoundResumeAfterDown ()
    {
        if (enabled) {
            ShowClinchButton (true);
        }
    }

    public void OnStartGame (MatchType matchType)
    {
    }

    public void OnEndGame ()
    {
        SetEnable (false);
        // Clearing the skill flag stops OnRoundStart from enabling the button again in the next
        // match.
        isClinchAppearSkill = false;
    }
}
