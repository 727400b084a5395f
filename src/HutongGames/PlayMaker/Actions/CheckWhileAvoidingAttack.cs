/*
 * Polls every frame for the configured side's isWhileAvoidingAttack flag, then sends successEvent
 * and finishes. Only Player and Enemy are checked; any other characterType leaves the action
 * waiting.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 특정 캐릭터가 회피 후, 공격시도를 했는지 체크한다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 캐릭터가 회피 후, 공격시도를 했는지 체크한다.")]
    public class CheckWhileAvoidingAttack : FsmStateAction
    {
        [RequiredField]
        [Tooltip("성공했을때 호출될 이벤트")]
        public FsmEvent successEvent;

        [RequiredField]
        [Tooltip("체크해야할 캐릭터 타입")]
        public CharacterType characterType;

        public override void OnUpdate()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // Precondition: GameManager.player or GameManager.enemy must be set while this state
            // is active, as it is used directly.
            if(characterType == CharacterType.Player && GameManager.player.isWhileAvoidingAttack)
            {
                Fsm.Event(successEvent);
                Finish();
                return;
            }
            else if (characterType == CharacterType.Enemy && GameManager.enemy.isWhileAvoidingAttack)
            {
                Fsm.Event(successEvent);
                Finish();
                return;
            }
        }
    }
}
