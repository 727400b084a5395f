/*
 * On entry, writes isActive into the input manager's IsBackInputActivation flag; unlike
 * InputActivation it clears nothing, and it never calls Finish.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 플레이어의 특정 커맨드 입력 제한여부를 판단한다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("플레이어의 특정 커맨드 입력 제한여부를 판단한다.")]
    public class InputBackKeyActivation : FsmStateAction
    {
        [RequiredField]
        [Tooltip("제한 여부")]
        public FsmBool isActive;

        public override void OnEnter()
        {
            MonoSingleton<InputManager>.instance.IsBackInputActivation = isActive.Value;
        }
    }
}
