/*
 * Runs the player-controlled fighter's knockdown recovery as a tap-driven meter rather than a
 * timed animation plan. Start moves the camera to a close-up on a head bone, pushes the enemy back
 * and begins a recovery sequence. Each DownRecoveryPerformed call then adds points from taps or
 * auto mode and lets them decay when input stops. It also drives the blur, camera, sequence
 * playback and a UI percentage from a smoothed copy of the points. When the points reach the
 * required amount, or a forced recovery happens, ResetSequencer undoes the camera, blur and enemy
 * changes a frame later and the recovery completes.
 */
using Champion.UI;
using Evdebex;
using UnityStandardAssets.ImageEffects;
using System;
using System.Collections;
using UnityEngine;
using Marlboro.Security;

public sealed class ControllDownRecoverySystem : DownRecoverySystem
{
    private Transform cameraTarget;

    private Vector3 lookAtTargetPos;

    private Vector3 cameraOffset;

    private float cameraNear;

    private float blurSize;

    private float blurTime;

    /// <summary>
    /// Points needed to get up, taken from CalcNecessaryRecoveryPoint at Init; also the denominator
    /// for blur and progress.
    /// </summary>
    private float _necessaryRecoveryPoint;

    private float _currentRecoveryPoint;

    private float _deductionElapsedTime;

    /// <summary>
    /// Smoothed copy of _currentRecoveryPoint used for display, blur and sequence playback, so
    /// these lag behind the real points.
    /// </summary>
    private float recoveryPointRollup;

    private float rollUpTime;

    /// <summary>
    /// Delay after the last input before points start to decay; 0.5 unless Constants provides a
    /// value.
    /// </summary>
    private float deductionRecoveryPointTime = 0.5f;

    private bool isSequenceStart;

    /// <summary>
    /// Set when ApplyImmediatelyDownEffect applied the close-up ahead of Start, so Start does not
    /// set it up a second time.
    /// </summary>
    private bool isApplyImmediatelyDownEffect;

    private string recoveryAnimName;

    private float oneTabElapsedTime;

    private float oneTabInterval;

    /// <summary>
    /// Counts forced recoveries; only Reset clears it.
    /// </summary>
    private ev_int _currentImmediatelyCount;

    private ev_float autoRecoveryHandler;

    public override int currentImmediatelyCount
    {
        get
        {
            return _currentImmediatelyCount;
        }
    }

    public ControllDownRecoverySystem(Character c) : base(c)
    {
        // Without a Constants instance the defaults stay, including a blur size of 0, which keeps
        // the blur spread at 0.
        if ((bool)MonoSingleton<Constants>.instance)
        {
            deductionRecoveryPointTime = MonoSingleton<Constants>.instance.deductionRecoveryPointTime;
            blurSize = MonoSingleton<Constants>.instance.playerRecoveryBlurSize;
        }
    }

    protected override void DownRecoveryPerformed()
    {
        base.DownRecoveryPerformed();
        // Meter logic runs only during a recoverable knockdown, outside replays, while the game's
        // down count is below 10. Otherwise only the blur and camera of an immediate down effect
        // are kept updated.
        if (_isDownRecovery && !MonoSingleton<GameManager>.instance.isReplayMatch && MonoSingleton<GameManager>.instance.downCount < 10f)
        {
            float fixedDeltaTime = Time.fixedDeltaTime;
            if (GameManager.autoMode)
            {
                // Auto mode fills the meter at a steady rate per second and keeps postponing
                // decay.
                _currentRecoveryPoint = _currentRecoveryPoint + Time.deltaTime * autoRecoveryHandler;
                _deductionElapsedTime = Time.time + deductionRecoveryPointTime;
            }
            else if (MonoSingleton<GameManager>.instance.recoveryTouchCount > 0 && _isCountDownStart)
            {
                int touchCount = MonoSingleton<GameManager>.instance.recoveryTouchCount;
                // Taps count only once the countdown has started, and the previous tap deadline is
                // passed to the point formula. The touch count is then zeroed so the same taps are
                // not counted again next frame.
                _currentRecoveryPoint += GameLogicFunc.CalcDownRecoveryOneTabPoint(oneTabElapsedTime, touchCount);
                oneTabElapsedTime = Time.time + oneTabInterval;
                _deductionElapsedTime = Time.time + deductionRecoveryPointTime;
                MonoSingleton<GameManager>.instance.recoveryTouchCount = 0;
            }
            else if (_currentRecoveryPoint > 0f && Time.time >= _deductionElapsedTime)
            {
                // Decay happens only after the deduction deadline passes with no input.
                GameLogicFunc.CalcCurrentRecoveryPoint(ref _currentRecoveryPoint, deductionRecoveryPointTime, _necessaryRecoveryPoint);
            }
            DownBlurUpdate(fixedDeltaTime);
            RecoveryPointRollup(fixedDeltaTime);
            // Completion requires HP left. The sequencer is stopped before RecoveryCompleted, and
            // the immediate-effect flag is cleared afterwards.
            if (_currentRecoveryPoint >= _necessaryRecoveryPoint && target.curHP > 0f)
            {
                ResetSequencer();
                RecoveryCompleted();
                isApplyImmediatelyDownEffect = false;
            }
        }
        else if (isApplyImmediatelyDownEffect)
        {
            DownBlurUpdate(Time.deltaTime);
            if (cameraTarget != null)
            {
                Camera.main.transform.LookAt(lookAtTargetPos);
                Camera.main.transform.position = cameraTarget.position + cameraOffset;
            }
        }
    }

    private void DownBlurUpdate(float deltaTime)
    {
        // blurTime runs from 0 to 1 over playerRecoveryBlurTime seconds. The spread shrinks as
        // smoothed progress rises: with 100 needed, 25 shown, blur size 2 and a curve value of
        // 0.5, it is 0.75 × 2 × 0.5 = 0.75. Each time a cycle ends, the blur size changes sign and
        // the cycle restarts.
        blurTime += deltaTime / MonoSingleton<Constants>.instance.playerRecoveryBlurTime;
        Blur blurEffect = MonoSingleton<GameManager>.instance.blurEffect;
        if ((bool)blurEffect)
        {
            blurEffect.blurSpread = (1f - recoveryPointRollup / _necessaryRecoveryPoint) * blurSize * MonoSingleton<Constants>.instance.playerRecoveryBlurCurve.Evaluate(blurTime);
        }
        if (blurTime >= 1f)
        {
            blurSize = 0f - blurSize;
            blurTime = 0f;
        }
    }

    public override void KOEventHandler()
    {
        base.KOEventHandler();
        // A running sequence is moved to near its start before being stopped, and the finish
        // notice goes out whether or not a sequence ran.
        if (isSequenceStart)
        {
            MonoSingleton<SequenceManager>.instance.SetPlaybackTime(0.001f);
            ResetSequencer();
        }
        UIManager.instance.Notify("OnPlayerDownRecoveryFinish");
    }

    private void ResetSequencer()
    {
        // Guarded by isSequenceStart, so repeated calls from completion, KO and forced recovery
        // undo the setup only once.
        if (!isSequenceStart)
        {
            return;
        }
        MonoSingleton<SequenceManager>.instance.Stop();
        target.StartCoroutine(CameraReset());
        SoundManager.OnPlayerRecoveryEnd();
        isSequenceStart = false;
    }

    private IEnumerator CameraReset()
    {
        // Waits one frame, then restores the saved near plane and the blur and moves the enemy 10
        // units forward, reversing the 10-unit push back applied when the close-up began.
        yield return null;
        blurTime = 0f;
        blurSize = MonoSingleton<Constants>.instance.playerRecoveryBlurSize;
        GameManager.ActivateBlurEffect(false);
        Camera.main.nearClipPlane = cameraNear;
        MonoSingleton<GameCamera>.instance.Reset();
        GameManager.enemy.transform.position += GameManager.enemy.transform.forward * 10f;
    }

    private void RecoveryPointRollup(float deltaTime)
    {
        // While paused, or with no running sequence, neither the smoothed value nor the UI
        // changes.
        if (!isSequenceStart || GameManager.paused)
        {
            return;
        }
        rollUpTime += deltaTime;
        // rollUpTime climbs to 1 and wraps to 0, so the Lerp factor restarts every second and the
        // display catches up in repeating surges rather than at a fixed rate.
        if (rollUpTime >= 1f)
        {
            rollUpTime = 0f;
        }
        recoveryPointRollup = Mathf.Lerp(recoveryPointRollup, _currentRecoveryPoint, rollUpTime);
        // Progress is clamped to 0..1 and sent as a whole percent; for example, 40 of 80 points is
        // 0.5, sent as 50.
        float progress = Mathf.Clamp01(recoveryPointRollup / _necessaryRecoveryPoint);
        if (_isCountDownStart)
        {
            MonoSingleton<SequenceManager>.instance.SetPlaybackTime(progress);
        }
        if (cameraTarget != null)
        {
            Camera.main.transform.LookAt(lookAtTargetPos);
            Camera.main.transform.position = cameraTarget.position + cameraOffset;
        }
        int percent = Mathf.RoundToInt(progress * 100f);
        UIManager.instance.Notify("OnDownRecoveryPointChange", percent);
    }

    public override void Init(string lastDownAniName, SideType attackSide, AttackType attackType)
    {
        base.Init(lastDownAniName, attackSide, attackType);
        // Auto-mode fill rate in points per second, scaled by the same RecoveryTimeScale that the
        // AI uses for motion lengths.
        autoRecoveryHandler = Constants.DownRecovery.RecoveryTimeScale * Constants.DownRecovery.AutoRecoveryPointPerSec;
        oneTabInterval = Constants.DownRecovery.OneTabInterval;
        _currentRecoveryPoint = 0f;
        recoveryPointRollup = 0f;
        cameraTarget = null;
        rollUpTime = 0f;
        // Decay is held off for 0.5 seconds from Init, a fixed value rather than
        // deductionRecoveryPointTime.
        _deductionElapsedTime = Time.time + 0.5f;
        oneTabElapsedTime = 0f;
        _necessaryRecoveryPoint = GameLogicFunc.CalcNecessaryRecoveryPoint(target);
        recoveryAnimName = GetRecoveryAnimName();
        // The queue is cleared after base.Init, so anything queued up to this point is dropped.
        _motionQueue.Clear();
    }

    private void ApplyTargetNodeInfo()
    {
        // The current near plane is saved before being replaced so CameraReset can restore it.
        // This is why Start skips this method when the immediate effect already saved it.
        cameraNear = Camera.main.nearClipPlane;
        cameraOffset = MonoSingleton<Constants>.instance.playerRecoveryCameraOffset;
        Camera.main.nearClipPlane = MonoSingleton<Constants>.instance.playerRecoveryCameraNear;
        Transform[] targetNodes = target.GetComponentsInChildren<Transform>();
        string nodeName = MonoSingleton<Constants>.instance.playerRecoveryTargetNodeName;
        // Falls back to the head end bone when Constants names no node; if no child matches, the
        // camera target stays null and the camera is not moved.
        if (string.IsNullOrEmpty(nodeName))
        {
            nodeName = "Bip001 HeadNub";
        }
        foreach (Transform node in targetNodes)
        {
            if (node.name.Equals(nodeName))
            {
                cameraTarget = node;
                break;
            }
        }
        Transform[] enemyNodes = GameManager.enemy.GetComponentsInChildren<Transform>();
        foreach (Transform node in enemyNodes)
        {
            if (node.name.Equals("Bip001 Head"))
            {
                // The enemy head position is read once, before the enemy is pushed back, so the
                // camera keeps looking at that point.
                lookAtTargetPos = node.position;
                break;
            }
        }
        if (isSequenceStart)
        {
            GameManager.ActivateBlurEffect(true);
        }
        // Pushes the enemy 10 units back along its facing; CameraReset moves it forward again.
        GameManager.enemy.transform.position += GameManager.enemy.transform.forward * -10f;
        _isDownRecovery = true;
    }

    public override void Reset()
    {
        base.Reset();
        isSequenceStart = false;
        isApplyImmediatelyDownEffect = false;
        _currentImmediatelyCount = 0;
    }

    public override void ApplyImmediatelyDownEffect()
    {
        base.ApplyImmediatelyDownEffect();
        cameraNear = Camera.main.nearClipPlane;
        cameraOffset = MonoSingleton<Constants>.instance.playerRecoveryCameraOffset;
        Camera.main.nearClipPlane = MonoSingleton<Constants>.instance.playerRecoveryCameraNear;
        string nodeName = MonoSingleton<Constants>.instance.playerRecoveryTargetNodeName;
        if (string.IsNullOrEmpty(nodeName))
        {
            nodeName = "Bip001 HeadNub";
        }
        // Same camera setup as ApplyTargetNodeInfo, but using FindTransform; a node that is not
        // found leaves the previous camera target or look-at point in place.
        Transform targetNode = target.FindTransform(nodeName);
        if (targetNode != null)
        {
            cameraTarget = targetNode;
        }
        Transform enemyHead = GameManager.enemy.FindTransform("Bip001 Head");
        if (enemyHead != null)
        {
            lookAtTargetPos = enemyHead.position;
        }
        GameManager.ActivateBlurEffect(true);
        MonoSingleton<SequenceManager>.instance.OnPlayerDownRecovery(recoveryAnimName);
        GameManager.enemy.transform.position += GameManager.enemy.transform.forward * -10f;
        isApplyImmediatelyDownEffect = true;
    }

    public override void Start()
    {
        bool isKo = CheckKo();
        base.Start();
        if (isKo)
        {
            return;
        }
        // With HP left, the close-up and sequence start here unless ApplyImmediatelyDownEffect
        // already did them; with no HP, only the game camera is reset.
        if (target.curHP > 0f)
        {
            if (MonoSingleton<SequenceManager>.instance != null)
            {
                isSequenceStart = true;
                if (isApplyImmediatelyDownEffect)
                {
                    _isDownRecovery = true;
                }
                else
                {
                    ApplyTargetNodeInfo();
                    MonoSingleton<SequenceManager>.instance.OnPlayerDownRecovery(recoveryAnimName);
                }
                // A small non-zero start lets the first rollup show the meter and makes the decay
                // branch of DownRecoveryPerformed eligible once its deadline passes.
                _currentRecoveryPoint = 0.01f;
                _deductionElapsedTime = Time.time + deductionRecoveryPointTime;
                RecoveryPointRollup(Time.fixedDeltaTime);
            }
            SoundManager.OnPlayerRecoveryBegin();
        }
        else
        {
            MonoSingleton<GameCamera>.instance.Reset();
        }
        if (_motionQueue.Count > 0)
        {
            string name = _motionQueue.Dequeue();
            target.RecoveryDown(name);
        }
        UIManager.instance.Notify("OnPlayerDownRecoveryStart");
    }

    public override void RecoveryCompleted(bool vipExecute = false)
    {
        if (_isDownRecovery)
        {
            UIManager.instance.Notify("OnPlayerDownRecoveryFinish");
        }
        // Always passes false to the base, whatever vipExecute is.
        base.RecoveryCompleted(false);
    }

    public override void ApplyForceDownRecovery(bool isFullRecovery)
    {
        base.ApplyForceDownRecovery(isFullRecovery);
        // Full recovery restores max HP; otherwise HP comes from the HP at knockdown. The
        // sequencer is reset before completion, and each call adds one to the count exposed as
        // currentImmediatelyCount.
        _immediatelyRecovery = true;
        float recoveredHp = GameLogicFunc.CalcImmediatelyDownRecoveryHp((float)_downHP, target.maxHP);
        target.curHP = isFullRecovery ? target.maxHP : recoveredHp;
        _rollUpValue = isFullRecovery ? target.maxHP : recoveredHp;
        ResetSequencer();
        RecoveryCompleted();
        isApplyImmediatelyDownEffect = false;
        _currentImmediatelyCount++;
    }
}
