/*
 * PlayMaker action that runs when its state is left, not when it is entered. It calls the intro
 * tutorial manager's DetachUI, which restores depths and destroys all attached tutorial UI.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("튜토리얼 UI 타겟어 붙였던 UI를 제거 합니다.")]
    public class DetachTutorialUi : FsmStateAction
    {
		public override void OnExit()
        {
            if (MonoSingleton<IntroTutorialManager>.instance != null)
            {
                MonoSingleton<IntroTutorialManager>.instance.DetachUI();
            }
		}
	}

}
