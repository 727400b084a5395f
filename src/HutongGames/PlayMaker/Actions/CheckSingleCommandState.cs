/*
 * Polls every frame until the chosen character's last command equals commandID, and optionally
 * also checks a given attack state. It then sends successEvent and finishes. OnEnter clears the
 * character's lastCommand first, so a command issued before the state began cannot count.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 특정 캐릭터의 단일 커맨드 상태를 체크합니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 캐릭터의 단일 커맨드 상태를 체크합니다.")]
    public class CheckSingleCommandState : FsmStateAction
    {
        [Tooltip("성공했을때 호출될 이벤트")]
        public FsmEvent successEvent;
        
        [RequiredField]
        [Tooltip("체크해야할 캐릭터 타입")]
        public CharacterType characterType;

        [RequiredField]
        [Tooltip("체크할 커맨드 타입")]
        public CommandID commandID;

        [RequiredField]
        [Tooltip("체크할 공격 타입")]
        public AttackState attackState;

        /// <summary>
        /// Only attackState is reset; Invalid turns off the attack-state part of the check.
        /// </summary>
        public override void Reset()
        {
            attackState = AttackState.Invalid;
        }

        public override void OnEnter()
        {
            Character character = characterType == CharacterType.Player ? GameManager.player : GameManager.enemy;
            if (character != null)
            {
                character.lastCommand = CommandID.Invalid;
            }
        }

        public override void OnUpdate()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // 캐릭터 타입이 invalid일 경우 Return 처리
            if (characterType == CharacterType.Invalid)
            {
                Finish();
                return;
            }

            // Any type other than Player, including Enemy, reads GameManager.enemy; a null
            // character just skips this frame.
            Character character = characterType == CharacterType.Player ? GameManager.player : GameManager.enemy;
            if (character != null)
            {
                bool result = false;
                // commandID가 invalid일 경우 인입이 없도록 예외처리해줌.
                if (commandID != CommandID.Invalid
                    && character.lastCommand == commandID)
                {
                    result = true;
                }

                // 공격상태도 체크하라할 경우.
                if (result 
                    && attackState != AttackState.Invalid
                    && character.attackState != attackState)
                {
                    result = false;
                }

                if (result)
                {
                    Fsm.Event(successEvent);
                    Finish();
                }
            }
        }
    }
}
