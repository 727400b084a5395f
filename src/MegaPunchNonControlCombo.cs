/*
 * Runs a combo mega punch that keeps going after a miss. A missed attack skips ahead to the next
 * attack step, while a landed hit marks success and advances through every step. Super armor and a
 * looping rage colour run from Start until the last attack's result or the end. Sequences wait for
 * OnSeqFinished and attacks for OnAttackResult and OnAttackHitEnd; after a successful final
 * attack, the remaining sequence is cut short. Downing the opponent plays the down sequence and
 * ends the combo.
 */
using UnityEngine;

public class MegaPunchNonControlCombo : MegaPunchHandler
{
    protected bool isAttackLeft
    {
        get
        {
            // Looks only at steps from currentProductionIndex on, which is already past the
            // running step, so this is false during the last attack: with Action, Sequence, Action
            // at index 3 it gives false.
            if (Find(MegaPunchProductionType.Action, currentProductionIndex) != null) return true;
            if (Find(MegaPunchProductionType.RandomAction, currentProductionIndex) != null) return true;

            return false;
        }
    }

    public override bool dontRestoreBackground
    {
        get
        {
            // Holds the background while more attacks remain.
            return isAttackLeft;
        }
    }

    /// <summary>
    /// Set in Start and cleared once a result arrives with no attack left.
    /// </summary>
    private bool _IsSuperArmor;

    /// <summary>
    /// Set by OnHitDown so that OnAttackResult skips the hit reaction once the opponent is down.
    /// </summary>
    private bool _IsDown;
    
    public MegaPunchNonControlCombo(Character boxer)
        : base(boxer)
    {
    }

    public override bool isSuperArmor
    {
        get
        {
            return _IsSuperArmor && isPlaying;
        }
    }

    protected void Skip()
    {
        var prods = productions;
        if (prods == null) return;

        var count = prods.Length;
        // Steps past every non-attack step: from index 1 in Action, Sequence, Damage, Action it
        // stops at 3. With no later attack it reaches the end, and Next calls End; a null entry
        // also stops the scan.
        while (currentProductionIndex < count)
        {
            var prod = prods[currentProductionIndex];
            if (prod == null) break;
            if (prod.type == MegaPunchProductionType.Action) break;
            if (prod.type == MegaPunchProductionType.RandomAction) break;

            currentProductionIndex++;
        }

        Next();
    }

    public override void Start()
    {
        // base.Start runs the first step before super armor and the colour are set.
        base.Start();

        _IsSuperArmor = true;
        _IsDown = false;

        PlayColorAnim();
    }

    public override void End()
    {
        if (!isPlaying) return;

        base.End();

        StopColorAnim();

        // The processing flag and success are cleared after base.End, which has already recorded
        // results with isSuccess intact.
        if (isSuccess)
        {
            isProcessingHit = false;
        }

        isSuccess = false;
    }

    public override void Stop()
    {
        base.Stop();

        StopColorAnim();
    }

    public override void OnAttackResult(AttackResult result)
    {
        if (megapunch == null) return;

        // The code below sees this boxer's own results, and opponent results that neither hit,
        // clinched nor met super armor.
        if (!IsHitter(result))
        {
            if (result.type == AttackResultType.SuperArmor)
            {
                target.OnSuperArmorHit();
                return;
            }

            if (result.isHit || result.isClinch)
            {
                Stop();
                return;
            }
        }

        // Super armor drops once a result arrives for the last attack.
        if (!isAttackLeft) _IsSuperArmor = false;

        if (result.isHit)
        {
            if (!isSuccess)
            {
                // Only the first hit of the combo sets these and resets the camera.
                isSuccess = true;
                isProcessingHit = true;
                MonoSingleton<GameCamera>.instance.Reset();
            }

            // Next runs before ProcGetHit, so the hit reaction sees the index past this step.
            Next();

            if (_IsDown) return;

            ProcGetHit();
        }
        else
        {
            // Mega armor ends handling of this miss.
            if (result.type == AttackResultType.MegaArmor)
            {
                target.OnMegaArmor();
                return;
            }

            // A miss on the last attack clears effects and colour but leaves the punch running for
            // its callbacks.
            if (!isAttackLeft)
            {
                StopEffects();
                return;
            }
        }
    }

    private void StopEffects()
    {
        // Unforced, so the opponent can still hold the background.
        RestoreBackground(false);

        DestroyEffects();
        StopColorAnim();
    }

    protected void ProcGetHit()
    {
        var counter = GameManager.GetOpponent(target);

        // With more attacks to come, groggy is forced; after the last attack, groggy lasts only
        // until this boxer's attack ends.
        if (isAttackLeft)
        {
            counter.GetHit(target, false);
            counter.GroggyForce();
        }
        else
        {
            // The attack time left, clamped at zero: attackEndTime 12.4 at Time.time 12.0 gives
            // 0.4 s.
            float groggyTime = Mathf.Max(0f, target.attackEndTime - Time.time);

            counter.GetHit(target, false, groggyTime);
            counter.GroggyStop();
        }
    }

    public override void OnHitDown(Character downer)
    {
        if (downer == target) return;

        _IsDown = true;
        string downSeqName = megapunch.downSeqName;
        MonoSingleton<SequenceManager>.instance.Stop();
        MonoSingleton<SequenceManager>.instance.Play(downSeqName, target, GameManager.GetOpponent(target), null);

        End();
    }

    public override void OnPreSeqStart()
    {	//  메가펀치 play back info 조정
        // Unlike the base, the real success flag is passed.
        bool success = isSuccess;

        MonoSingleton<GameManager>.instance.OnPreMegaPunchSeqStart(target, success);
    }

    public override void OnSeqFinished(WellFired.USSequencer seq)
    {
        if (!isPlaying) return;

        var counter = GameManager.GetOpponent(target);
        // A groggy opponent is resumed before playback info is reset.
        if (counter.isGroggy)
            counter.GroggyResume();

        // 시퀀스 끝나면 playback info를 원래 값으로 되돌림.
        bool oCD = isSuccess && isFinished;

        // oCD is true only for a successful combo with no steps left.
        MonoSingleton<GameManager>.instance.OnMegaPunchSeqEnd(target, oCD);

        if (isFinished)
        {
            End();
        }
        else
        {
            // On success, OnAttackHitEnd advances the list instead.
            if (!isSuccess)
                Next();
        }
    }

    protected override void PlayAction(string actionName)
    {
        isAttacking = true;

        // Sent by name as a CustomAttack command, with no table lookup or Idle, unlike the base
        // PlayAction.
        target.SystemCommand(CommandID.CustomAttack, actionName);
        GameManager.OnMegaPunchCloseHitCheck(target);
    }

    public override void OnAttackHitEnd()
    {
        if (!isPlaying) return;

        if (isSuccess)
        {
            if (isFinished) return;
            Next();
        }
        else
        {
            // A failed attack jumps to the next attack step, passing over any sequence, damage and
            // effect steps in between.
            Skip();
        }
    }

    public override void OnAttackEnd()
    {
        if (!isPlaying) return;
        base.OnAttackEnd();

        // After a successful final attack, a sequence still playing is cut short through
        // OnSeqFinished, which then calls End.
        if (isSuccess && isFinished)
        {
            SkipCurrentSequence();
            return;
        }
    }

    void SkipCurrentSequence()
    {
        // The null sequence argument is not read by this class's OnSeqFinished.
        if (MonoSingleton<SequenceManager>.instance.IsPlaying(playingSequenceName))
            OnSeqFinished(null);
    }

    void PlayColorAnim()
    {
        // OnFinishColorAnim reschedules itself, so the colour keeps cycling until StopColorAnim.
        target.colorEffect.Play(MonoSingleton<Constants>.instance._RageColorStart, MonoSingleton<Constants>.instance._RageColorEnd, MonoSingleton<Constants>.instance._RageColorDuration, OnFinishColorAnim);
    }

    void StopColorAnim()
    {
        target.colorEffect.Restore(MonoSingleton<Constants>.instance._RageColorFadeout);
    }

    void OnFinishColorAnim()
    {
        Color from = MonoSingleton<Constants>.instance._RageColorStart;
        Color to = MonoSingleton<Constants>.instance._RageColorEnd;
        float duration = MonoSingleton<Constants>.instance._RageColorDuration;

        // The direction reverses when the colour sits at the end value: Start to End, then End to
        // Start, then Start to End again.
        if (to == target.colorEffect.current)
        {
            Color tmp = to;
            to = from;
            from = tmp;
        }

        target.colorEffect.Play(from, to, duration, OnFinishColorAnim);
    }
}
