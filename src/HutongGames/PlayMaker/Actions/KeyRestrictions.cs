/*
 * On entry, stores the configured CommandID in the static GameManager.keyRestrictions. Nothing
 * here clears it when the state exits, and Reset defaults the field to Invalid.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 특정키가 눌렸을때만 처리되도록 제한합니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정키가 눌렸을때만 처리되도록 제한합니다.")]
    public class KeyRestrictions : FsmStateAction
    {
        [RequiredField]
        public CommandID keyRestrictions;

        public override void Reset()
        {
            keyRestrictions = CommandID.Invalid;
        }

        public override void OnEnter()
        {
            GameManager.keyRestrictions = keyRestrictions;
        }
    }
}
