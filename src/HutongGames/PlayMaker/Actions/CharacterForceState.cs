/*
 * Writes four forced-state values onto either the global player or the enemy when the state is
 * entered, letting a tutorial force or suppress block breaks, clinches, mega punches and groggy
 * states. All four fields are written together, so a field left at Invalid overwrites whatever
 * value a previous action set for that character. Attacker types other than Player or Enemy change
 * nothing, and the action does not call Finish.
 */
using UnityEngine;



namespace HutongGames.PlayMaker.Actions

{

	[ActionCategory("Tutorial Extension")]

	[Tooltip("캐릭터의 특정상태를 강제합니다. ")]

	public class CharacterForceState : FsmStateAction

	{

        [RequiredField]

        [Tooltip("체크해야할 캐릭터 타입")]

        public CharacterType attackerType;



        [Tooltip("블럭 브레이크를 발생여부를 강제합니다. 적용 후, 해제 필요")]

        public ForceState blockBreakState;



        [Tooltip("클린치 발생여부를 강제합니다. 활성화는 1회만, 비활성화는 해제 필요")]

        public ForceState clinchState;



        [Tooltip("메가펀치의 발생여부를 강제합니다. 활성화는 1회만, 비활성화는 해제 필요")]

        public ForceState megaPunchState;



        [Tooltip("그로기의 발생여부를 강제합니다. 활성화는 1회만, 비활성화는 해제 필요")]

        public ForceState groggyState;



        /// <summary>
        /// Reset puts every field at Invalid, which OnEnter then writes onto the character as-is.
        /// </summary>
        public override void Reset()

        {

            blockBreakState = ForceState.Invalid;

            clinchState = ForceState.Invalid;

            megaPunchState = ForceState.Invalid;

            groggyState = ForceState.Invalid;

        }



        public override void OnEnter()

        {

            switch(attackerType)

            {

                case CharacterType.Player:

                    {

                        GameManager.player.blockBreakState = blockBreakState;

                        GameManager.player.clinchState = clinchState;

                        GameManager.player.megaPunchState = megaPunchState;

                        // The groggy value is stored in the character's groggyForceState field.
                        GameManager.player.groggyForceState = groggyState;

                    }

                    break;

                case CharacterType.Enemy:

                    {

                        GameManager.enemy.blockBreakState = blockBreakState;

                        GameManager.enemy.clinchState = clinchState;

                        GameManager.enemy.megaPunchState = megaPunchState;

                        GameManager.enemy.groggyForceState = groggyState;

                    }

                    break;

            }

        }

    }

}
