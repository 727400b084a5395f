/*
 * Asks TutorialUI to scroll an NGUI scroll view inside a named panel to a named item, then waits
 * for the scroll to end. OnEnter starts the scroll and stores whether it could start. OnUpdate
 * polls isAutoScrollEnd each frame. Once that flag is set, OnUpdate optionally sends a message to
 * the scrolled object, finishes and fires finishEvent. A scroll that could not start sends
 * failureEvent right away when one is set.
 */
using UnityEngine;


using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("NGUI의 ScrollView 에서 특정 오브젝트로 자동 스크롤 시킨다.")]

	public class AutoScrollToWidget : FsmStateAction

	{

        // 체크할 패널 이름

        [RequiredField]

        [Tooltip("검색할 타겟 패널 이름")]

        public FsmString targetPanelName;



        // 스크롤 뷰 이름

        [RequiredField]

        [Tooltip("스크롤뷰 이름")]

        public FsmString scrollViewName;



        // 검색할 아이템 이름

        [RequiredField]

        [Tooltip("스크롤뷰에 위치한 리스트아이템중 검색할 아이템")]

        public FsmString targetItem;



        // 스크롤이 완료된후 호출할 메세지 이름

        [Tooltip("스크롤링이 끝났을때 호출하고싶은 SendMessage")]

        public FsmString sendMessage;



        // 스크롤이 끝난시점에 발생시킬 이벤트핸들러

        public FsmEvent finishEvent;



        // 스크롤 시도가 실패될 시점에 발생시킬 이벤트핸들러

        public FsmEvent failureEvent;



        /// <summary>
        /// Set only by OnEnter's call; while it is false OnUpdate does nothing, so the wait for the
        /// end of the scroll depends on the start having succeeded.
        /// </summary>
        bool isSuccessed = false;

        public AutoScrollToWidget()

        {

        }



        public override void Reset()

        {            

            isSuccessed = false;

        }



        public override void OnEnter()

		{            

            if (TutorialUI.instance != null)

            {

                isSuccessed = TutorialUI.instance.AutoScrollToWidget(targetPanelName.Value, scrollViewName.Value, targetItem.Value);



                if (isSuccessed == false && failureEvent != null)

                {

                    // Finish comes before the event here, as in OnUpdate, so the action is marked
                    // done before the state transition.
                    Finish();

                    Fsm.Event(failureEvent);

                }

            }

        }



        public override void OnUpdate()

        {

            // Outside play mode the polling is skipped entirely.
            if (Application.isPlaying == false)

                return;



            // 스크롤이 성공했는지 체크

            if (isSuccessed)

            {

                // 프레임 돌면서 - 체크

                if (TutorialUI.instance == null)

                    return;



                // 스크롤이 끝났는지 체크                 

                if (TutorialUI.instance.isAutoScrollEnd == true)

                {

                    // 이동중에 메세지를 보내달라고 했는지 체크

                    if (string.IsNullOrEmpty(sendMessage.Value) == false)

                    {

                        // 메세지 전달

                        if (TutorialUI.instance.autoScrollObject != null)

                        {

                            // DontRequireReceiver keeps a message name with no matching method on
                            // the object from raising an error.
                            TutorialUI.instance.autoScrollObject.SendMessage(sendMessage.Value, SendMessageOptions.DontRequireReceiver);

                        }

                    }



                    Finish();



                    if (finishEvent != null)

                    {

                        Fsm.Event(finishEvent);

                    }

                }

            }

        }

    }

}
