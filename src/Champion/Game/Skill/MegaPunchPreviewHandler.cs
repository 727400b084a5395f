/*
 * Plays a mega punch's production list as a preview with no match consequences. GameManager is not
 * told the punch started, no result counters change, and damage and message steps only advance the
 * list. Before each sequence, boxer positions are backed up and the camera is frozen; both are
 * restored when the sequence finishes. End resets every flag, returns every boxer to idle and
 * raises Finished, which is how a caller learns the preview is over.
 */
using Evdebex.Skill;
namespace Champion.Game.Skill
{
    public class MegaPunchPreviewHandler : MegaPunchHandler
    {
        /// <summary>
        /// Raised at the close of End, so it fires both when the list runs out and when Stop ends
        /// the preview.
        /// </summary>
        public event System.Action Finished;

        public MegaPunchPreviewHandler(Character boxer)
            : base(boxer)
        {

        }

        public override void Start()
        {
            if (isPlaying) return;

            isPlaying = true;

            // Bypasses the base Start, so GameManager.OnMegaPunchStart is not called for a
            // preview.
            Next();
        }

        public override void Stop()
        {
            if (!isPlaying) return;

            // Drops commands queued by preview actions before End idles every boxer.
            target.ClearQueuedCommands();
            End();
        }

        public override void End()
        {
            // Cleared here on every End, while the match handlers clear it only after a successful
            // hit.
            isProcessingHit = false;

            isPlaying = false;
            isAttacking = false;
            // Rewinds to the first step, so the next Start replays the whole list without a new
            // Init.
            currentProductionIndex = 0;
            isSuccess = false;

            // Forced, so the background comes back even if the opponent reports
            // dontRestoreBackground.
            RestoreBackground(true);
            ResetBoxer();
            ResetGameCamera();

            foreach (var boxer in GameManager.boxers)
            {
                boxer.Stop();
                boxer.Idle();
            }

            if (Finished != null) Finished();
        }

        protected void ResetBoxer()
        {
            MonoSingleton<GameManager>.instance.RestorePositions();
            MonoSingleton<GameManager>.instance.ResumeBoxers();
        }

        protected void ResetGameCamera()
        {
            MonoSingleton<GameCamera>.instance.enabled = true;
            MonoSingleton<GameCamera>.instance.isFollowing = true;
            MonoSingleton<GameCamera>.instance.Reset();
        }

        protected override void PlayAction(string actionName)
        {
            if (!isPlaying) return;

            switch (megapunchType)
            {
            case MegaPunchType.NonControlCombo:
                {
                    // Combo previews send the action by name as a CustomAttack command; other
                    // types look it up in AttackAttributeTable through the base.
                    target.SystemCommand(CommandID.CustomAttack, actionName);
                }
                break;
            default:
                base.PlayAction(actionName);
                break;
            }
        }

        protected override void ProcDamage(string damage)
        {
            // No damage is applied in a preview; the step is consumed and the chain moves on.
            Next();
        }

        protected override void ProcMessage(string message)
        {
            Next();
        }

        protected override void ProcRestoreBackground()
        {
            // Always forced, unlike the base, which forces only for the current mega punch hitter.
            RestoreBackground(true);
            Next();
        }

        /// <summary>
        /// Left empty so a preview adds nothing to gameResultAttribute counters.
        /// </summary>
        protected override void ProcApplyResult()
        {

        }

        public override void OnPreSeqStart()
        {
            // Saved here and put back by ResetBoxer once the sequence finishes.
            MonoSingleton<GameManager>.instance.BackupPositions();
            MonoSingleton<GameCamera>.instance.enabled = false;
            MonoSingleton<GameCamera>.instance.isFollowing = false;
        }

        public override void OnSeqFinished(WellFired.USSequencer seq)
        {
            if (!isPlaying) return;

            playingSequenceName = string.Empty;

            // Boxers and camera are reset before the next step runs.
            ResetBoxer();
            ResetGameCamera();

            Next();
        }

        public override void OnAttackResult(AttackResult result)
        {
            if (!isPlaying) return;

            // Set on every result that reaches here, hit or not, and cleared only in End.
            isProcessingHit = true;
            var counter = GameManager.GetOpponent(target);

            switch (megapunchType)
            {
            // NonControl stops the opponent's groggy state and NonControlCombo forces it, matching
            // the hit reactions of the two match handlers.
            case MegaPunchType.NonControl:
                {
                    MonoSingleton<GameCamera>.instance.Reset();
                    counter.GetHit(target, false);
                    counter.GroggyStop();
                }
                break;
            case MegaPunchType.NonControlCombo:
                {
                    MonoSingleton<GameCamera>.instance.Reset();
                    counter.GetHit(target, false);
                    counter.GroggyForce();
                }               
                break;
            }
            // Runs for every megapunch type, including types with no hit reaction above.
            Next();
        }
    }
}
