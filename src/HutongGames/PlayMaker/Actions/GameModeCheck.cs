/*
 * Compares the current game mode's ModeId with checkGameType once on entry and then finishes. A
 * match sends successEvent and any other result sends failureEvent. When the mode manager is not
 * available, the check counts as a failure, so each path sends exactly one event.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 현재 게임모드를 체크한다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("현재 게임모드를 체크한다.")]
    public class GameModeCheck : FsmStateAction
    {
        [RequiredField]
        public GameType checkGameType;

        [RequiredField]
        public FsmEvent successEvent;

        [RequiredField]
        public FsmEvent failureEvent;

        public override void OnEnter()
        {
            if (MonoSingleton<GameModeManager>.available)
            {
                if (MonoSingleton<GameModeManager>.instance.curGameMode.ModeId == checkGameType)
                {
                    Fsm.Event(successEvent);
                }
                else
                {
                    Fsm.Event(failureEvent);
                }
                Finish();
            }
            else
            {
                Fsm.Event(failureEvent);
                Finish();
            }
        }
    }
}
