/*
 * Pauses the game and turns off character control input, but only when GameManager is available
 * and the intro tutorial manager's use flag is set. It finishes either way.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 게임을 일시정시 시킵니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("게임을 일시정시 시킵니다.")]
    public class GamePause : FsmStateAction
    {
        public override void OnEnter()
        {
            if(MonoSingleton<GameManager>.available
                && MonoSingleton<IntroTutorialManager>.instance.use)
            {
                MonoSingleton<GameManager>.instance.Pause();
                MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
            }

            Finish();
        }
    }
}
