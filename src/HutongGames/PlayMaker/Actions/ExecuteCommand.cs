/*
 * Makes the player or enemy issue the configured command once on entry, with an empty string as
 * the second argument. Reset sets both fields to Invalid, so an Invalid characterType matches
 * neither branch, and Finish is never called.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 특정 캐릭터가 특정 커맨드를 사용하게 합니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 캐릭터가 특정 커맨드를 사용하게 합니다.")]
    public class ExecuteCommand : FsmStateAction
    {
        [RequiredField]
        public CharacterType characterType;
        [RequiredField]
        public CommandID command;

        public override void Reset()
        {
            characterType = CharacterType.Invalid;
            command = CommandID.Invalid;
        }

        public override void OnEnter()
        {
            if (characterType == CharacterType.Player)
            {
                GameManager.player.Command(command, string.Empty);
            }
            else if (characterType == CharacterType.Enemy)
            {
                GameManager.enemy.Command(command, string.Empty);
            }
        }
    }
}
