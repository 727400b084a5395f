/*
 * Restores the target's DP step by step through ProcRecovery after the target blocks, and at a
 * separate rate when a clinch it started begins. Entering Block schedules activation
 * recoveryActiveTime seconds later in round time. From then on, each Update passes the frame's
 * round time multiplied by the rate to ProcRecovery while DP differs from HP. A change to any
 * state other than Block or Clinch, the end of the clinch, the end of a round or the resumption
 * after a down cancels recovery and clears the schedule.
 */
using Marlboro;
using Marlboro.Constants;
using Marlboro.MatchRound;
using Marlboro.Security;
using Marlboro.Xml;
using UnityEngine;
using UnityEngine.EventSystems;

public class DamageRecovery : CharacterComponent, RoundEventHandler, MatchEventHandler
{
    private ev_float? activateTime;

    private ev_bool activeRecovery = false;
    private ev_float recoveryActiveTime;
    protected ev_float recoveryValue;

    private ev_float recoveryActiveTimeSource;
    private ev_float recoveryActiveTimeExtra;
    private ev_float recoveryValueSource;
    private ev_float recoveryValueExtra;
    private ev_float recoveryValueClinch;

    public DamageRecovery(Character c)
      : base(c)
    {
        // The subscription lasts for the component's lifetime and is removed in OnDestory.
        target.onStateChange += OnBoxerStateChange;
    }

    private float currentTime
    {
        get
        {
            return GameTime.elapsedRoundTime;
        }
    }

    private float deltaTime
    {
        get
        {
            return GameTime.deltaRoundTime;
        }
    }

    public override bool enabled
    {
        get
        {
            return target.curDP != target.curHP;
        }
    }

    public override void OnDestory ()
    {
        target.onStateChange -= OnBoxerStateChange;
    }

    public void AddListener (ClinchSystem clinch)
    {
        // Removing before adding means repeated calls leave a single handler.
        clinch.OnActivate -= OnClinchActivate;
        clinch.OnActivate += OnClinchActivate;
    }

    private void OnBoxerStateChange (Character boxer, BoxerState prev, BoxerState cur)
    {
        if (boxer != target)
            return;

        switch (cur) {
        // Entering Block while recovery is only scheduled moves the start to now plus the delay;
        // while recovery is active the call returns. Clinch leaves an active recovery running.
        case BoxerState.Block:
            InitRecovery ();
            break;
        case BoxerState.Clinch:
            break;
        default:
            if ((bool)activeRecovery)
                Deactivate ();
            break;
        }
    }

    private void OnClinchActivate ()
    {
        if (!target.isTriedToClinch)
            return;

        if (recoveryValueClinch > 0.0f) {
            Activate (recoveryValueClinch);
        }
    }

    public override void OnClinchEnd ()
    {
        base.OnClinchEnd ();

        if ((bool)activeRecovery)
            Deactivate ();
    }

    public override void Update ()
    {
        if (GameManager.paused || !GameManager.rounding)
            return;

        UpdateRecovery ();
    }

    private void UpdateRecovery ()
    {
        if (!enabled)
            return;

        float deltaTime1 = this.deltaTime;
        if ((!(bool)activeRecovery) && activateTime.HasValue && (ev_float)currentTime >= activateTime.Value) {
            // On the activating frame only the time past activateTime counts. E.g. with
            // activateTime 3.0, round time 3.05 and a frame delta of 0.1, the rate is multiplied
            // by 0.05, not 0.1.
            deltaTime1 = Mathf.Max (0.0f, (float)((ev_float)currentTime - activateTime.Value));
            Activate (recoveryValueSource + recoveryValueExtra);
        }

        if ((bool)activeRecovery) {
            // The amount is clamped at 0, so a negative rate restores nothing; it goes in
            // ProcRecovery's second argument, with 0 as the first.
            float num = Mathf.Max (0.0f, (ev_float)deltaTime1 * recoveryValue);
            target.ProcRecovery (0.0f, num);
        }
    }

    public override void OnOptionReset ()
    {
        Reset ();
    }

    private void InitRecovery ()
    {
        if ((bool)activeRecovery)
            return;

        // The delay must already equal source plus extra, which Validate keeps true after each
        // change to either part.
        activateTime = (ev_float)GameTime.elapsedRoundTime + recoveryActiveTime;
    }

    private void Activate (float recoveryValue)
    {
        activeRecovery = true;
        this.recoveryValue = recoveryValue;
    }

    private void Deactivate ()
    {
        activateTime = new ev_float? ();
        activeRecovery = false;
        Validate ();
    }

    public void OnRoundStart ()
    {
        // 가드 받아쳐진 후 일정 시간동안 자세복구량이 바뀌는 기능
        float defenseValue = GameLogicFunc.CalcGuardRecoveryDP (target);
        // Each round start works out the guard rate and the clinch rate again, with the delay
        // taken from the DAMAGE_RECOVERY_TIME_ON_GUARD constant.
        float times = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DAMAGE_RECOVERY_TIME_ON_GUARD];
        SetRecoveryOnGuard (times, defenseValue);

        // 클린치 발동시 자세복구량이 바뀌는 기능
        recoveryValueClinch = GameLogicFunc.Option.CalcDamageRecoveryOnClinch (target);
    }

    public void OnRoundEnd ()
    {
        Deactivate ();
    }

    public void OnRoundResumeAfterDown ()
    {
        Deactivate ();
    }

    public void OnStartGame (MatchType matchType)
    {
    }

    public void OnEndGame ()
    {
    }

    public override void Reset ()
    {
        // Every rate is cleared as well, so recovery restores nothing until OnRoundStart or
        // SetRecoveryOnGuard sets them again; OnOptionReset also runs this.
        recoveryActiveTime = 0f;
        recoveryActiveTimeSource = 0f;
        recoveryActiveTimeExtra = 0f;
        recoveryValue = 0f;
        recoveryValueSource = 0f;
        recoveryValueExtra = 0f;
        recoveryValueClinch = 0f;
        activateTime = new ev_float? ();
        activeRecovery = false;
    }

    public void SetRecoveryOnGuard (float activeTime, float guardRecoveryValue)
    {        
        recoveryActiveTimeSource = Mathf.Max (0.0f, activeTime);
        recoveryValueSource = guardRecoveryValue;

        Validate ();
    }

    public void IncreaseRecoveryOnGuard (float activeTime, float guardRecoveryValue)
    {        
        // Extra values replace earlier extras instead of adding to them; negative delays are
        // clamped to 0, while rates are stored as given.
        recoveryActiveTimeExtra = Mathf.Max (0.0f, activeTime);
        recoveryValueExtra = guardRecoveryValue;

        Validate ();
    }

    private void Validate ()
    {
        recoveryActiveTime = recoveryActiveTimeSource + recoveryActiveTimeExtra;
    }
}
