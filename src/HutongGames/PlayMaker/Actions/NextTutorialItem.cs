/*
 * Moves the tutorial flow on at entry. If outGameCustom01 is set it ends that out-game custom
 * step; if not and outGameCustom02 is set it ends that one; otherwise the intro tutorial moves to
 * its next item. With cheat set and neither custom flag, nothing happens.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 다음 튜토리얼 단계를 진행합니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("다음 튜토리얼 단계를 진행합니다.")]
    public class NextTutorialItem : FsmStateAction
    {
        public bool outGameCustom01;
        public bool outGameCustom02;
        public bool cheat;
        public override void OnEnter()
        {
            if (outGameCustom01)
            {
                MonoSingleton<OutGameTutorialManager>.instance.EndCustom01();
            }
            else if (outGameCustom02)
            {
                MonoSingleton<OutGameTutorialManager>.instance.EndCustom02();
            }
            else if(!cheat)
            {
                MonoSingleton<IntroTutorialManager>.instance.Next();
            }
        }
    }
}
