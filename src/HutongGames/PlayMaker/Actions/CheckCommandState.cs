/*
 * Waits each frame until the chosen character's last command matches one of the listed commands,
 * optionally also requiring a given attack state, and then fires successEvent and finishes.
 * OnEnter clears lastCommand to Invalid, so only commands issued after the state starts can match.
 * When no command IDs are listed, the attack state alone decides success. An Invalid character
 * type or a missing character finishes without the event.
 */
using UnityEngine;



namespace HutongGames.PlayMaker.Actions

{

	[ActionCategory("Tutorial Extension")]

	[Tooltip("특정 캐릭터의 커맨드 상태를 체크합니다.")]

	public class CheckCommandState : FsmStateAction

	{

        [RequiredField]

        [Tooltip("성공했을때 호출될 이벤트")]

        public FsmEvent successEvent;



        [RequiredField]

        [Tooltip("체크해야할 캐릭터 타입")]

        public CharacterType characterType;



        [RequiredField]

        [Tooltip("체크할 커맨드 타입")]

        public CommandID[] commandIDs;



        [RequiredField]

        [Tooltip("체크할 공격 타입")]

        public AttackState attackState;



        public CheckCommandState()

        {

        }



        public override void Reset()

        {

            attackState = AttackState.Invalid;

        }



        public override void OnEnter()

        {

            // Any type other than Player, including Invalid, resolves to the enemy here; OnUpdate
            // handles Invalid separately.
            Character c = characterType == CharacterType.Player ? GameManager.player : GameManager.enemy;



            if (c != null)

            {

                c.lastCommand = CommandID.Invalid;

            }

        }



        public override void OnUpdate()

        {

            if (Application.isPlaying == false)

                return;



            if(characterType == CharacterType.Invalid)

            {

                Finish();

                return;

            }



            // 체크할 캐릭터의 커맨드 데이터를 가져온다.

            Character target = characterType == CharacterType.Player ? GameManager.player : GameManager.enemy;

            if (target != null)

            {

                bool isSuccessed = false;



                if (commandIDs != null && commandIDs.Length > 0)

                {

                    foreach (CommandID commandID in commandIDs)

                    {

                        // Invalid entries never match, so a list holding only Invalid entries
                        // never succeeds.
                        if (commandID == CommandID.Invalid) continue;



                        // 캐릭터의 커맨드 데이터가 일치하는지 체크한다.

                        if (target.lastCommand == commandID)

                        {

                            isSuccessed = true;

                            break;

                        }

                    }

                    // 컴맨드 체크가 됏으면, 다시 커맨드 체크가 아니라, 공격중인지 체크합니다. 

                    if(isSuccessed == true)

                    {

                        // Example: with one listed command and attackState Invalid, success comes
                        // as soon as lastCommand equals it; with an attack state set, the
                        // character must also be in that state in the same frame.
                        if (attackState != AttackState.Invalid)

                        {

                            if (target.attackState != attackState)

                                isSuccessed = false;

                        }

                    }

                }

                else

                {

                    // With an empty or null list and attackState Invalid, nothing can succeed and
                    // the action keeps polling.
                    if (attackState != AttackState.Invalid)

                    {

                        if (target.attackState == attackState)

                            isSuccessed = true;

                    }

                }

                

                if (isSuccessed)

                {

                    Fsm.Event(successEvent);

                    Finish();

                }

            }

            else

            {

                Finish();

            }

        }

    }

}
