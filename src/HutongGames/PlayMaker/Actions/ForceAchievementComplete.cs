/*
 * On entry, hands the achievement id, the reward-popup flag and the success and failure event
 * names to TutorialUI.DoAchievementComplete. The events are passed by name as strings, and this
 * action sends neither of them itself and never finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 특정 업적을 완료시킨다. Menual전용(Auto는 자동 Fail시키도록 한다).
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 업적을 완료시킨다. Menual전용(Auto는 자동 Fail시키도록 한다).")]
    public class ForceAchievementComplete : FsmStateAction
    {
        [RequiredField]
        [Tooltip("완료할 업적의 ID.")]
        public FsmInt achievementID;

		[RequiredField]
		[Tooltip("보상이 있으면 팝업연출을 보여줄지 결정한다. 보상이 없으면 자동으로 연출안함.")]
		public FsmBool showRewardPopup;

        [Tooltip("업적완료 성공시 호출될 이벤트 이름.")]
		public FsmString finishEvent;

        [Tooltip("업적완료 실패시 호출될 이벤트 이름.")]
        public FsmString failureEvent;

        public override void OnEnter()
        {
			TutorialUI.instance.DoAchievementComplete(achievementID.Value, showRewardPopup.Value, finishEvent.Value, failureEvent.Value);
        }
    }
}
