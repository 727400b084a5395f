/// <summary>
/// A single-attack mega punch. Its own hit marks success, puts the opponent in groggy stop and
/// advances the list. A miss, or any hit or clinch taken from the opponent, aborts through Stop,
/// and downing the opponent plays the down sequence and ends the punch.
/// </summary>
public class MegaPunchNonControl : MegaPunchHandler
{
    public MegaPunchNonControl(Character boxer)
        : base(boxer)
    {
        
    }

    public override void Start()
    {
        base.Start();
    }

    public override void End()
    {
        if (!isPlaying) return;
        if (isSuccess)
        {
            isProcessingHit = false;
        }

        IdleBoxers();

        base.End();
    }

    public override void OnAttackResult(AttackResult result)
    {
        if (megapunch == null) return;

        if (IsHitter(result))
        {
            // Mega armor on the struck boxer is signalled before the hit check below.
            if (result.type == AttackResultType.MegaArmor)
            {
                result.target.OnMegaArmor();
            }

            if (!result.isHit)
            {
                Stop();
                return;
            }
        }
        else
        {
            if (result.type == AttackResultType.SuperArmor)
            {
                // An opponent's hit on super armor is passed to the boxer and does not stop the
                // punch.
                target.OnSuperArmorHit();
                return;
            }

            if (result.isHit || result.isClinch)
            {
                Stop();
                return;
            }

            // Other results from the opponent are ignored.
            return;
        }

        // Reached only by this boxer's own landed attack.
        isAttacking = false;

        isSuccess = true;
        isProcessingHit = true;
        MonoSingleton<GameCamera>.instance.Reset();
        result.target.GetHit(target, false);
        result.target.GroggyStop();

        Next();
    }

    public override void OnHitDown(Character downer)
    {
        // This boxer going down is not handled here.
        if (downer == target) return;

        string downSeqName = megapunch.downSeqName;

        target.OnMegaPunchHitDown();

        MonoSingleton<SequenceManager>.instance.Stop();
        // No callback is given, so this sequence does not advance the list; End follows straight
        // away.
        MonoSingleton<SequenceManager>.instance.Play(downSeqName, target, GameManager.GetOpponent(target), null);

        End();
    }

    public override void OnSeqFinished(WellFired.USSequencer seq)
    {
        if (!GameManager.playing) return;
        base.OnSeqFinished(seq);
    }
}
