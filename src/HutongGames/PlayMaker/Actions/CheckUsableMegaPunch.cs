/*
 * Polls the chosen character every frame. It sends finishEvent once the character is in rage, may
 * mega punch and is not groggy, and the round system reports Rounding. The round state captured in
 * OnEnter decides whether leftover round effects are despawned first.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 현재 메가펀치를 사용가능한 상태인지를 체크
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("현재 메가펀치를 사용가능한 상태인지를 체크")]
    public class CheckUsableMegaPunch : FsmStateAction
    {
        [RequiredField]
        [Tooltip("검사할 캐릭터 타입")]
        public CharacterType checkCharacterType;

        [RequiredField]
        [Tooltip("검사할 패널이 활성화되었다면 호출될 이벤트")]
        public FsmEvent finishEvent;

        private RoundState prevRoundState;

        public override void OnEnter()
        {
            base.OnEnter();

            // Captured once on entry; if the state was entered at RoundEnd, the pooled round
            // effects are cleared when the condition is met.
            prevRoundState = GameManager.instance.roundSystem.roundState;
        }
        
        public override void OnUpdate()
        {
            if (!Application.isPlaying)
            {
                Finish();
                return;
            }

            Character character = checkCharacterType == CharacterType.Player ? GameManager.player : GameManager.enemy;

            if (character == null)
            {
                Finish();
                return;
            }

            if (character.isRage &&
                character.canUseMegaPunch &&
                GameManager.instance.roundSystem.CheckState(RoundState.Rounding) &&
                character.isGroggy == false)
            {
                // 이펙트 제거
                if (prevRoundState == RoundState.RoundEnd &&
                    MonoSingleton<PoolExtension>.available)
                {
                    PoolExtension.DespawnAll(PoolExtension.PoolName.RoundEffect);
                }

                // The action does not call Finish on success; only leaving play mode or a null
                // character finishes it.
                Fsm.Event(finishEvent);
            }
        }
    }
}
