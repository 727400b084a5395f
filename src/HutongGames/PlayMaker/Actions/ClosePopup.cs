/*
 * On entry during play mode, asks the popup manager, if available, to close its current popup; it
 * never calls Finish.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 현재 떠있는 팝업을 강제제거 합니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("현재 떠있는 팝업을 강제제거 합니다.")]
    public class ClosePopup : FsmStateAction
    {
        public override void OnEnter()
        {
            if (Application.isPlaying && MonoSingleton<UIPopupManager>.available)
            {
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
            }
        }
    }
}
