/*
 * Marks the configured tutorial id complete through TutorialManager.TutorialStatComplete on entry,
 * then finishes at once so the state can move on.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 특정 업적을 완료시킨다. Menual전용(Auto는 자동 Fail시키도록 한다).
	/// </summary>
	[ActionCategory("Tutorial Extension")]
	[Tooltip("특정 업적을 완료시킨다. Menual전용(Auto는 자동 Fail시키도록 한다).")]
	public class ForceTutorialComplete : FsmStateAction
	{
		[Tooltip("완료할 튜토리얼의 ID.")]
		public Marlboro.Tutorial.TutorialID tutorialID;

		public override void OnEnter()
		{
			MonoSingleton<TutorialManager>.instance.TutorialStatComplete(tutorialID);
			Finish();
		}
	}
}
