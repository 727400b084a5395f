using Champion.UI;
using MaldivesUnity;

namespace Champion.SceneManagement
{
	/// <summary>
	/// The task a mode queues when it is entered: it puts the toasts shown during the scene change
	/// on the toast line, once the change has ended.
	/// </summary>
	public class ToastTask : SerialTask
	{
		public ToastTask(SerailTaskTrigger trigger, int priority) : base(trigger, priority)
		{
		}

		public override bool Run()
		{
			Toast.ReleaseHeld();
			return false;
		}

		public override bool isDone
		{
			get { return true; }
		}
	}
}
