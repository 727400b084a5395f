/*
 * Copies the FsmString names into a plain string array and has TutorialUI switch the colliders of
 * the named panel, with the listed widgets as exceptions and a flag for enabling all colliders. It
 * fires finishEvent right after that call in OnEnter and does not call Finish.
 */
namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("특정 버튼을 제외한 모든 콜라이더를 꺼버립니다. 복구안됨.")]

	public class ButtonColliderEnable : FsmStateAction

	{

        // 체크할 패널 이름

        [RequiredField]

        [Tooltip("검색할 타겟 패널 이름")]

        public FsmString targetPanelName;



        // 예외 위젯명

        [RequiredField]

        [Tooltip("Collider를 켜놓을 위젯의 이름들 0개이면 모두  Disable시킴")]

        public FsmString[] ignoreUINames;



        // 모든 콜라이더를 Enable시킬것인지

        [RequiredField]

        [Tooltip("모든 Collider를 Enable시킬것인지 체크")]

        public FsmBool isAllColliderEnable;



        // 콜라이더 처리가 끝나면 호출될 이벤트

        public FsmEvent finishEvent;



        public ButtonColliderEnable()

        {

        }



        public override void OnEnter()

        {

            string[] ignorenames = null;

            // An empty ignore list yields a zero-length array, so TutorialUI always receives an
            // array rather than null.
            ignorenames = new string[ignoreUINames.Length];

            for(int i = 0; i < ignoreUINames.Length; i++)

            {

                ignorenames[i] = ignoreUINames[i].Value;

            }



            TutorialUI.instance.ButtonColliderEnable(targetPanelName.Value, ignorenames, isAllColliderEnable.Value);

            Fsm.Event(finishEvent);

        }

    }

}
