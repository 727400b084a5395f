/*
 * Polls UIPopupManager each frame and, once a popup is current and showing is false, finishes and
 * fires finishEvent. It does nothing outside play mode or while the manager singleton is
 * unavailable. Unlike CheckClosePopup, it requires a popup to be present rather than gone.
 */
namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("팝업이 떴는지 체크한다.")]

	public class CheckShowPopup : FsmStateAction

	{

        [RequiredField]

        [Tooltip("팝업이 떴으면 호출될 이벤트")]

        public FsmEvent finishEvent;



        public CheckShowPopup()

        {

        }



        public override void OnUpdate()

        {

            if (UnityEngine.Application.isPlaying == true)

            {

                // 싱글톤이 활성화 되었는지 체크

                if(MonoSingleton<UIPopupManager>.available == false)

                    return;



                // 팝업 스택에 남아있는 팝업이 있고

                // 팝업 애니메이션이 진행중이지 않을경우,

                if (MonoSingleton<UIPopupManager>.instance.CurPopup != null &&

                    MonoSingleton<UIPopupManager>.instance.showing == false)

                {

                    Finish();

                    Fsm.Event(finishEvent);

                }

            }

        }

    }

}
