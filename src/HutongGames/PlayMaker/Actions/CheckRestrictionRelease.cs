/*
 * Polls TutorialUI each frame and, once its restriction count reaches zero, fires successEvent and
 * finishes; outside play mode it does nothing.
 */
namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("제한된 UI가 클릭되었는지 체크한다.")]

	public class CheckRestrictionRelease : FsmStateAction

    {

        [RequiredField]

        [Tooltip("성공했을때 호출될 이벤트")]

        public FsmEvent successEvent;



        public CheckRestrictionRelease()

        {

        }



        public override void OnUpdate()

        {

            if (UnityEngine.Application.isPlaying == false)

                return;



            if (TutorialUI.instance.restrictionsCount == 0)

            {

                Fsm.Event(successEvent);

                Finish();

            }

        }

    }

}
