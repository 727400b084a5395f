/*
 * On entry, asks the tutorial manager whether the tutorial id is cleared and sends completeEvent
 * or notCompleteEvent. Outside play mode, or with no manager available, no event is sent and the
 * action does not finish by itself.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 특정 업적의 진행상태를 파악합니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 업적의 진행상태를 파악합니다.")]
    public class CheckTutorial : FsmStateAction
    {
        [RequiredField]
        [Tooltip("검사할 업적 보상 ID")]
        public Marlboro.Tutorial.TutorialID id;

        [Tooltip("완료되지 않은 업적")]
        public FsmEvent notCompleteEvent;

		[Tooltip("완료된 업적")]
		public FsmEvent completeEvent;

        public override void OnEnter()
        {
            if (Application.isPlaying && MonoSingleton<TutorialManager>.available)
            {
                if (MonoSingleton<TutorialManager>.instance.IsTutorialClear(id))
                {
                    Fsm.Event(completeEvent);
                }
                else
                {
                    Fsm.Event(notCompleteEvent);
                }
            }
        }
    }
}
