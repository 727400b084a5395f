/*
 * Checks on entry, and again every frame, that the current game mode is one of six fight modes;
 * any other mode sends ReturnEvent. The action never finishes, so it keeps guarding for as long as
 * the state is active.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 인게임 모드인지 체크
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("인게임 모드인지 체크")]
    public class InGameCheck : FsmStateAction
    {
        [RequiredField]
        [Tooltip("인게임이 아닐경우 리턴")]
        public FsmEvent ReturnEvent;

        public override void OnEnter()
        {
            CheckMode();
        }

        public override void OnUpdate()
        {
            CheckMode();
        }


        private void CheckMode()
        {
            switch(MonoSingleton<GameModeManager>.instance.curGameMode.ModeId)
            {
                case GameType.ArcadeFightMode:
                case GameType.LeagueFight:
                case GameType.RevengeFightMode:
                case GameType.RankerMatchFightMode:
                case GameType.SurvivalFightMode:
                case GameType.EventFightMode:
                    break;
                default :
                    // A null ReturnEvent makes non-fight modes do nothing.
                    if (ReturnEvent != null)
                    {
                        Fsm.Event(ReturnEvent);
                    }
                    break;
            }
        }
    }
}
