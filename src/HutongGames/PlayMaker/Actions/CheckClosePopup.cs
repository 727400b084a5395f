/*
 * Polls UIPopupManager each frame and, once no popup is current, finishes and fires finishEvent.
 * It waits without acting outside play mode and while the popup manager singleton is not
 * available.
 */
namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("팝업이 제거됐는지를 체크")]

	public class CheckClosePopup : FsmStateAction

	{

        [RequiredField]

        [Tooltip("팝업이 제거됐으면, 호출될 이벤트")]

        public FsmEvent finishEvent;



        public CheckClosePopup()

        {

        }



        public override void OnUpdate()

        {

            if (UnityEngine.Application.isPlaying == true)

            {

                // 싱글톤이 활성화 되었는지 체크

                if(MonoSingleton<UIPopupManager>.available == false)

                    return;



                if (MonoSingleton<UIPopupManager>.instance.CurPopup == null)

                {

                    Finish();

                    Fsm.Event(finishEvent);

                }

            }

        }

    }

}
