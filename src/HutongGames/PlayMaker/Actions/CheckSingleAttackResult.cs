/*
 * Watches attack-result change notifications while its state is active and ORs a match into the
 * isSuccessed FsmBool. OnEnter subscribes to the event manager and OnExit detaches, so
 * OnChangeAttackResult only runs between them. The action sends no event and never calls Finish;
 * other actions read isSuccessed.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 마지막 단일 공격정보를 체크한다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("마지막 단일 공격정보를 체크한다.")]
    public class CheckSingleAttackResult : FsmStateAction, IChangeAttackResultEvent
    {
        [RequiredField]
        [Tooltip("체크해야할 캐릭터 타입")]
        public CharacterType characterType = CharacterType.Invalid;
        [RequiredField]
        [Tooltip("체크해야할 공격타입")]
        public AttackType attackType = AttackType.Invalid;

        [RequiredField]
        [Tooltip("공격결과 체크")]
        public AttackResultType attackResultType;

        [Tooltip("성공/실패 여부를 저장한다.")]
        public FsmBool isSuccessed;

        public override void OnEnter()
        {
            base.OnEnter();

            // 이벤트 핸들러 등록
            MonoSingleton<EventDelegateManager>.instance.AddListener(EventExecuteID.ChangeAttackResult, this);
        }

        public override void OnExit()
        {
            base.OnExit();

            // 이벤트 핸들러 해제
            MonoSingleton<EventDelegateManager>.instance.DetachListener(EventExecuteID.ChangeAttackResult, this);
        }

        /// <summary>
        /// An Invalid characterType accepts either side; otherwise isPlayer must match it. An
        /// Invalid attackType compares only the result type. Otherwise the current attack, or the
        /// previous one if none is current, must have that type. Because of the |=, one match keeps
        /// isSuccessed true, since nothing here clears it.
        /// </summary>
        public void OnChangeAttackResult(bool isPlayer)
        {
            if (!Application.isPlaying
                || (characterType != CharacterType.Invalid && isPlayer != (characterType == CharacterType.Player)))
            {
                return;
            }

            bool sucess = false;
            Character attacker = isPlayer ? GameManager.player : GameManager.enemy;

            var attackInfo = attacker.curAttack != null ? attacker.curAttack : attacker.prevAttack;
            if (attackType != AttackType.Invalid && attackInfo != null && attackType == attackInfo.type)
            {
                sucess = true;
            }

            if (attackType == AttackType.Invalid
                || sucess == true)
            {
                isSuccessed.Value |= attackResultType == attacker.lastAttackResult.type;
            }
        }
    }
}
