/*
 * Turns a stored bool into an FSM event each time the game reports a changed attack result,
 * filtered by which side the result belongs to. OnEnter subscribes the action to
 * ChangeAttackResult and OnExit detaches it, so results arrive only while the state is active. The
 * action never calls Finish itself. Player accepts only results flagged isPlayer, Enemy accepts
 * only the others, and Invalid accepts both.
 */
using UnityEngine;



namespace HutongGames.PlayMaker.Actions

{

	[ActionCategory("Tutorial Extension")]

	[Tooltip("공격결과에 대한 루틴처리")]

	public class AttackResultBoolTest : FsmStateAction, IChangeAttackResultEvent

	{

        [RequiredField]

        [UIHint(UIHint.Variable)]

        [Tooltip("The Bool variable to test.")]

        public FsmBool boolVariable;



        [Tooltip("Event to send if the Bool variable is True.")]

        public FsmEvent isTrue;

        

        [Tooltip("Event to send if the Bool variable is False.")]

        public FsmEvent isFalse;



        [Tooltip("Check Character Type")]

        public CharacterType characterType;



        [Tooltip("Repeat every frame while the state is active.")]

        public bool everyFrame;



        public AttackResultBoolTest() {            

        }



		public override void Reset()

		{

			boolVariable = null;

			isTrue = null;

			isFalse = null;

			everyFrame = true;

		}



        public override void OnEnter()

        {

            base.OnEnter();

            MonoSingleton<EventDelegateManager>.instance.AddListener(EventExecuteID.ChangeAttackResult, this);

        }



        public override void OnExit()

        {

            base.OnExit();

            MonoSingleton<EventDelegateManager>.instance.DetachListener(EventExecuteID.ChangeAttackResult, this);

        }



        /// <summary>
        /// Called through the listener interface; the bool is read at call time, so the variable's
        /// value when the result arrives decides the event, e.g. true sends isTrue.
        /// </summary>
        public void OnChangeAttackResult(bool isPlayer)

        {

            switch(characterType)

            {

                case CharacterType.Player:

                    {

                        if(isPlayer == true)

                            Fsm.Event(boolVariable.Value ? isTrue : isFalse);

                    }

                    break;

                case CharacterType.Enemy:

                    {

                        if (isPlayer == false)

                            Fsm.Event(boolVariable.Value ? isTrue : isFalse);

                    }

                    break;

                case CharacterType.Invalid:

                    {

                        Fsm.Event(boolVariable.Value ? isTrue : isFalse);

                    }

                    break;

            }
        }

    }

}
