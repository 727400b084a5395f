/*
 * Branches on whether PCDataManager reports the NPC ID as cleared. Each outcome sends its event
 * when one is assigned and otherwise just finishes, so an unassigned event ends the action instead
 * of leaving it running.
 */
using UnityEngine;


using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("아케이드 NPC의 클리어상태를 확인합니다.")]

	public class CheckNpcClear : FsmStateAction

	{

        [RequiredField]

        [Tooltip("Npc ID")]

        public FsmInt NpcID;



        [Tooltip("클리어시 이벤트")]

        public FsmEvent ClearEvent;



        [Tooltip("미클리어시 이벤트")]

        public FsmEvent NoneClearEvent;



        public override void OnEnter()

        {

            if(MonoSingleton<PCDataManager>.instance.IsClearNpc(NpcID.Value))

            {

                if(ClearEvent != null)

                {

                    Fsm.Event(ClearEvent);

                }

                else

                {

                    Finish();

                }

            }

            else

            {

                if(NoneClearEvent != null)

                {

                    Fsm.Event(NoneClearEvent);

                }

                else

                {

                    Finish();

                }

            }

        }

    }

}
