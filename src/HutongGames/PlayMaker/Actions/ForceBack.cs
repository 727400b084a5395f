/*
 * On entry, switches the game to the configured game mode through GameManager.ChangeGameMode; no
 * event or Finish follows.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 특정 모드로 강제 이동시킵니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 모드로 강제 이동시킵니다.")]
    public class ForceBack : FsmStateAction
    {
        [RequiredField]
        public GameType gameModeType;

        public override void OnEnter()
        {
            GameManager.instance.ChangeGameMode(gameModeType);
        }
    }
}
