/*
 * Resumes the game through GameManager on entry and finishes; it does not turn back on the
 * character input that GamePause turns off.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 게임을 다시 시작 합니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("게임을 다시 시작 합니다.")]
    public class GameResume : FsmStateAction
    {
        public override void OnEnter()
        {
            GameManager.instance.Resume();
            Finish();
        }
    }
}
