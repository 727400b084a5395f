/*
 * Records actionName as a user action with an empty parameter array through LogManager, then
 * finishes in the same frame.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Analytics")]
	public class LogEvent : FsmStateAction
	{
		public string actionName;

		public override void Reset()
		{
			actionName = null;
		}

		public override void OnEnter()
		{
			LogManager.instance.UserAction(actionName, new string[0]);

			Finish();
		}
	}
}
