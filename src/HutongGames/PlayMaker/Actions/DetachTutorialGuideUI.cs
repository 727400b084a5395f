/*
 * PlayMaker action that, on entering its state, destroys only the guide image attached to the
 * intro tutorial manager and leaves other attached UI in place.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("튜토리얼 UI 타겟어 붙였던 UI를 제거 합니다.")]
    public class DetachTutorialGuideUI : FsmStateAction
    {
		public override void OnEnter()
        {
            if (MonoSingleton<IntroTutorialManager>.instance != null)
            {
                MonoSingleton<IntroTutorialManager>.instance.DetachGuideUI();
            }
		}
	}

}
