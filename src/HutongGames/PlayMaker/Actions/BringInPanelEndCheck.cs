/*
 * Waits each frame until UIPanelManager reports the named panel as active and no bring-in is in
 * progress, then finishes and fires finishEvent. Outside play mode it fires the event on the first
 * update without checking, and both paths call Finish before the event.
 */
namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("특정 UI패널이 활성화되었는지 체크한다.")]

	public class BringInPanelEndCheck : FsmStateAction

	{

        [RequiredField]

        [Tooltip("검사할 패널 이름")]

        public FsmString panelName;



        [RequiredField]

        [Tooltip("검사할 패널이 활성화되었다면 호출될 이벤트")]

        public FsmEvent finishEvent;



        public BringInPanelEndCheck()

        {

        }



        public override void OnUpdate()

        {

            if (UnityEngine.Application.isPlaying == false)

            {

                Finish();

                Fsm.Event(finishEvent);

                return;

            }



            // 패널이 활성화 되었는지 체크            

            if (MonoSingleton<UIPanelManager>.instance.IsPanelActive(panelName.Value) == true &&

                MonoSingleton<UIPanelManager>.instance.isBringing == false)

            {

                Finish();



                Fsm.Event(finishEvent);

            }

        }

    }

}
