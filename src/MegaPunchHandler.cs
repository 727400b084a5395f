/*
 * Drives a mega punch as an ordered list of production steps read from a MegaPunchAttribute. Init
 * loads the list and clears state, Start calls Next, and each Next consumes one step. Effect,
 * damage, message and background steps call Next again themselves, while sequence and action steps
 * wait for OnSeqFinished or a subclass's OnAttackResult to continue. Running past the last step
 * calls End for a normal finish; Stop is the forced abort that rewinds, halts the sequence and
 * clears effects. Both report to GameManager, and the static isProcessingHit flag is shared by
 * every handler.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MegaPunchHandler
{
    /// <summary>
    /// One flag for all handlers, mirrored into a PlayMaker global by the isProcessingHit setter;
    /// write through the property so both stay equal.
    /// </summary>
    private static bool _IsProcessingHit;

    private static string KeyNameProcessingHit = "isProcessingMegaPunchHit";
    /// <summary>
    /// Index of the next step that Next will run; while a step is in progress it already points
    /// past that step.
    /// </summary>
    protected int currentProductionIndex;
    /// <summary>
    /// Name returned by SequenceManager.Play, used to check and stop this handler's own sequence;
    /// emptied when the sequence ends or is stopped.
    /// </summary>
    protected string playingSequenceName;
    /// <summary>
    /// Effects created by Effect steps, destroyed and cleared together by DestroyEffects.
    /// </summary>
    private List<EffectObject> effects = new List<EffectObject>();

    public MegaPunchHandler(Character boxer)
    {
        target = boxer;
    }

    public static bool isProcessingHit
    {
        get
        {
            return _IsProcessingHit;
        }
        set
        {
            _IsProcessingHit = value;
            PlayMakerUtils.SetGlobalVariable(KeyNameProcessingHit, _IsProcessingHit);
        }
    }

    public Character target { get; protected set; }
    public MegaPunchAttribute megapunch { get; protected set; }
    public MegaPunchProductionInfo[] productions
    {
        get
        {
            return megapunch != null ? megapunch.productionInfos : null;
        }
    }

    public bool isPlaying { get; protected set; }
    public virtual bool dontRestoreBackground
    {
        get
        {
            // True while this handler's own sequence is still playing.
            return MonoSingleton<SequenceManager>.instance.IsPlaying(playingSequenceName);
        }
    }
    public virtual bool blockCommands
    {
        get
        {
            return isPlaying;
        }
    }
    public virtual bool isSuccess { get; protected set; }
    public virtual bool isAttacking { get; protected set; }
    public virtual bool isFinished
    {
        get
        {
            // With no list loaded, the punch never counts as finished.
            if (productions == null) return false;

            return currentProductionIndex >= productions.Length;
        }
    }

    public virtual bool isSuperArmor
    {
        get
        {
            // Needs both a running punch and an attribute flagged as super armor.
            return megapunch != null ? isPlaying && megapunch.isSuperArmor : false;
        }
    }

    public virtual float superArmorTime
    {
        get
        {
            return 0f;
        }
    }

    public virtual float superArmorLeftTime
    {
        get
        {
            return 0f;
        }
    }

    public MegaPunchType megapunchType
    {
        // Falls back to NonControl when no attribute is loaded.
        get { return megapunch != null ? megapunch.megaPunchType : MegaPunchType.NonControl; }
    }

    public virtual void Init(MegaPunchAttribute newMegaPunch)
    {
        megapunch = newMegaPunch;

        // Only Init and Stop rewind the list. End leaves the index at the end, so a Start after
        // End with no new Init finishes at once.
        currentProductionIndex = 0;
        isSuccess = false;
        isPlaying = false;
        isAttacking = false;
    }

    public virtual void Start()
    {
        if (isPlaying) return;

        isPlaying = true;
        // GameManager is told before the first step runs.
        MonoSingleton<GameManager>.instance.OnMegaPunchStart(target, megapunch);

        Next();
    }

    public virtual void Stop()
    {
        if (!isPlaying) return;

        isPlaying = false;
        isAttacking = false;
        currentProductionIndex = 0;

        // Results are recorded before isSuccess is cleared, because ProcApplyResult branches on
        // it.
        ProcApplyResult();
        if (isSuccess)
        {
            isProcessingHit = false;
        }
        isSuccess = false;

        // With the round clock at zero, the background is restored no matter what the opponent
        // reports.
        bool dontCheck = GameTime.leftRoundTime == 0f;

        RestoreBackground(dontCheck);

        MonoSingleton<GameManager>.instance.OnMegaPunchStop(target, megapunch.skillId);

        //	강제로 멈춘 경우에만 종료.
        if (MonoSingleton<SequenceManager>.instance.IsPlaying(playingSequenceName))
        {
            MonoSingleton<SequenceManager>.instance.Stop();
            // The stopped cut-in never reaches its end, which resumes the round it paused (OnPreSeqStart).
            MonoSingleton<GameManager>.instance.OnMegaPunchSeqEnd(target, true);
        }

        playingSequenceName = string.Empty;

        DestroyEffects();
    }

    protected void RestoreBackground(bool force = false)
    {
        // An unforced restore is skipped while the opponent reports dontRestoreBackground.
        if (!force)
        {
            var counter = GameManager.GetOpponent(target);
            if (counter != null && counter.dontRestoreBackground) return;
        }

        SequenceManager.RestoreBackground();
    }

    public virtual void End()
    {
        if (!isPlaying) return;

        // Unlike Stop, End keeps currentProductionIndex and isSuccess and returns the camera to
        // following.
        ProcApplyResult();

        DestroyEffects();

        isPlaying = false;
        isAttacking = false;
        playingSequenceName = string.Empty;
        MonoSingleton<GameCamera>.instance.enabled = true;
        MonoSingleton<GameCamera>.instance.isFollowing = true;
        MonoSingleton<GameCamera>.instance.Reset();
        MonoSingleton<GameManager>.instance.OnMegaPunchEnd(target, megapunch.skillId);
    }

    public virtual void Update()
    {
    }

    protected void Next()
    {
        // Does nothing while no attribute is loaded.
        if (megapunch == null) return;

        if (isFinished)
        {
            End();
            return;
        }

        // Post-increment: once a step is dispatched, currentProductionIndex already points past
        // it, and Find callers pass that index to look only at later steps.
        MegaPunchProductionInfo production = megapunch.productionInfos[currentProductionIndex++];
        // A null entry dispatches nothing and does not call Next.
        if (production == null) return;
        switch (production.type)
        {
        // Sequence and action steps return without calling Next; their callbacks resume the list.
        case MegaPunchProductionType.Sequence: PlaySequence(production.productionName); break;
        case MegaPunchProductionType.Action: PlayAction(production.productionName); break;
        case MegaPunchProductionType.RandomAction: PlayRandomAction(production.productionName); break;
        case MegaPunchProductionType.Damage: ProcDamage(production.productionName); break;
        case MegaPunchProductionType.Message: ProcMessage(production.productionName); break;
        case MegaPunchProductionType.RestoreBackground: ProcRestoreBackground(); break;
        case MegaPunchProductionType.Effect: ProcCreateEffect(production.productionName); break;
        case MegaPunchProductionType.DestroyEffect: ProcDestroyEffect(); break;
        }
    }

    protected MegaPunchProductionInfo Find(MegaPunchProductionType type, int offset = 0)
    {
        var production = productions;
        var count = production != null ? production.Length : 0;
        // An offset outside 0..count-1, or an empty list, gives null.
        if (production == null || count == 0 || offset < 0 || offset >= count) return null;

        // Searches forward from offset, inclusive: with types Action, Damage, Sequence, Damage and
        // offset 2, the Damage at index 3 is returned.
        for (int i = offset; i < count; i++)
        {
            var info = production[i];
            if (info.type == type)
                return info;
        }

        return null;
    }

    protected void PlaySequence(string sequenceName)
    {
        OnPreSeqStart();

        // Any sequence already playing is stopped before this one starts.
        MonoSingleton<SequenceManager>.instance.Stop();
        playingSequenceName = MonoSingleton<SequenceManager>.instance.Play(sequenceName, target, GameManager.GetOpponent(target), OnSeqFinished);
        // A sequence that fails to start ends the punch at once instead of waiting for
        // OnSeqFinished.
        if (string.IsNullOrEmpty(playingSequenceName))
        {
            End();
            return;
        }
    }

    protected void PlayRandomAction(string actionName)
    {
        // Range(0, 100) yields 0..99, so 51..99 picks the left hand: a 49 in 100 chance of Jab_L
        // and 51 in 100 of Jab_R for a step named Jab.
        bool leftHand = UnityEngine.Random.Range(0, 100) > 50;

        string random = string.Format("{0}_{1}", actionName, leftHand ? "L" : "R");
        PlayAction(random);
    }

    protected virtual void PlayAction(string actionName)
    {
        var data = AttackAttributeTable.instance[actionName];
        // An unknown action name returns without attacking or calling Next.
        if (data == null)
        {
            return;
        }

        target.Idle();
        isAttacking = true;

        target.Attack(data);
        GameManager.OnMegaPunchCloseHitCheck(target);
    }

    protected virtual void ProcDamage(string damage)
    {
        // On a failed punch, damage steps are passed over and the list moves on.
        if (isSuccess)
        {
            float amount = 1f;
            // An empty name keeps the default of 1; otherwise TryParse decides, so 2.5 gives 2.5
            // and a non-numeric name gives 0.
            if (!string.IsNullOrEmpty(damage)) float.TryParse(damage, out amount);

            var nextProd = Find(MegaPunchProductionType.Damage, currentProductionIndex);     // currentProduction은 이미 증가한 상태임.
            // isSeqEnd is true when no later Damage step exists, marking this as the last hit for
            // GameManager.
            bool isSeqEnd = (nextProd == null);
            MonoSingleton<GameManager>.instance.ProcMegaPunchDamage(amount, isSeqEnd);

            // 	메가펀치 발동 중 다운이 됐으면 backgournd를 바로 원복하도록 한다.
            bool isPreProcIsDown = MonoSingleton<GameManager>.instance.isSomeoneDown;
            // If someone is down after the last damage step, the background is restored at once
            // and the list stops here without Next.
            bool isImDowner = isPreProcIsDown && isSeqEnd;
            if (isImDowner)
            {
                RestoreBackground(true);
                return;
            }
        }

        Next();
    }

    protected virtual void ProcMessage(string message)
    {
        if (!string.IsNullOrEmpty(message)) GameManager.instance.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        Next();
    }

    protected virtual void ProcRestoreBackground()
    {
        bool force = target == MonoSingleton<GameManager>.instance.megapunchHitter;                 //  강제로 원복해야 하는지 체크.
        RestoreBackground(force);
        Next();
    }

    protected void ProcCreateEffect(string prefabName)
    {
        // With hit effects turned off in options, the step still advances.
        if (Options.hitEffect)
        {
            var effectObject = EffectObject.Create(target.cachedGameObject, prefabName);
            if (effectObject != null)
            {
                effectObject.Play();
                effects.Add(effectObject);
            }
        }
        Next();
    }

    protected void ProcDestroyEffect()
    {
        DestroyEffects();
        Next();
    }

    protected void DestroyEffects()
    {
        for (int i = 0; i < effects.Count; i++)
        {
            var entry = effects[i];
            // Effects no longer in use are not destroyed again, but every entry leaves the list.
            if (!EffectObject.IsUsing(entry)) continue;

            entry.Destroy();
        }
        effects.Clear();
    }

    protected virtual void ProcApplyResult()
    {
        // counter is dereferenced on both paths, so an opponent must exist.
        var counter = GameManager.GetOpponent(target);
        if (isSuccess)
        {
            target.gameResultAttribute.megaPunchSuccessfulCount++;
            counter.gameResultAttribute.megaPunchShotCount++;
            // The score is Down if the opponent is down when results are applied, and Success
            // otherwise.
            if (counter.isDown)
            {
                target.gameResultAttribute.megaPunchScore = Marlboro.MatchRound.MegaPunchScore.Down;
                target.gameResultAttribute.megaPunchDownCount++;
            }
            else
            {
                target.gameResultAttribute.megaPunchScore = Marlboro.MatchRound.MegaPunchScore.Success;
            }

            return;
        }

        // A failed punch credits the opponent with an evade.
        counter.gameResultAttribute.megaPunchEvadeCount++;
    }

    protected bool IsHitter(Character boxer)
    {
        return boxer == target;
    }

    protected bool IsHitter(AttackResult result)
    {
        return IsHitter(result.hitter);
    }

    public void CompileEffectNames(HashSet<string> prefabNames)
    {
        // Needs a loaded list; adds the prefab name of each Effect step to the caller's set, where
        // duplicates collapse.
        for (int i = 0; i < productions.Length; i++)
        {
            var production = productions[i];
            if (production.type == MegaPunchProductionType.Effect) prefabNames.Add(production.productionName);
        }
    }

    public virtual void OnAttackResult(AttackResult result)
    {

    }

    public virtual void OnPreSeqStart()
    {	//  메가펀치 play back info 조정
        // The base always reports success to GameManager here; NonControlCombo passes its real
        // flag.
        MonoSingleton<GameManager>.instance.OnPreMegaPunchSeqStart(target, true);
    }

    public virtual void OnSeqFinished(WellFired.USSequencer seq)
    {
        // Callbacks that arrive while the game is not playing are ignored.
        if (!GameManager.playing) return;

        playingSequenceName = string.Empty;

        // 시퀀스 끝나면 playback info를 원래 값으로 되돌림.
        MonoSingleton<GameManager>.instance.OnMegaPunchSeqEnd(target, true);

        Next();
    }

    /// <summary>
    /// Hooks for subclasses; empty here.
    /// </summary>
    public virtual void OnHitDown(Character downer) { }
    public virtual void OnAttackHitEnd() { }
    public virtual void OnAttackEnd() { }

    protected void IdleBoxers()
    {
        OnIdleBoxer(target);
        // On success, the opponent is idled only if not in a hit state, and this boxer's attack
        // state is reset unless the opponent is down.
        if (isSuccess)
        {
            var counter = GameManager.GetOpponent(target);
            if (counter != null)
            {
                if (!counter.CheckState(BoxerState.Hit))
                    OnIdleBoxer(counter);

                if (!counter.isDown)
                    target.ResetAttackState();
            }
        }
    }

    protected void OnIdleBoxer(Character target)
    {
        if (target != null)
            target.IdleSafely();
    }
}
