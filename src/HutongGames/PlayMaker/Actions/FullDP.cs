/*
 * On entry, calls ProcRecovery on the player or enemy with its maxHP for both arguments, refilling
 * it as the class describes. Any attackerType other than Player or Enemy falls through the switch
 * and does nothing; Finish is not called.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 캐릭터의 DP를 가득 채워 줍니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("캐릭터의 DP를 가득 채워 줍니다.")]
    public class FullDP : FsmStateAction
    {
        [RequiredField]
        [Tooltip("추가할 캐릭터 타입")]
        public CharacterType attackerType;

        public override void OnEnter()
        {
            switch (attackerType)
            {
                case CharacterType.Player:
                    {
                        GameManager.player.ProcRecovery(GameManager.player.maxHP, GameManager.player.maxHP);
                    }
                    break;
                case CharacterType.Enemy:
                    {
                        GameManager.enemy.ProcRecovery(GameManager.enemy.maxHP, GameManager.enemy.maxHP);
                    }
                    break;
            }
        }
    }
}
