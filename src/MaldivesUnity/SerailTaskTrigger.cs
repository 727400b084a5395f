namespace MaldivesUnity
{
	/// <summary>
	/// When a SerialTaskManager task may start (ImmediateTrigger: at once).
	/// </summary>
	public abstract class SerailTaskTrigger
	{
		public abstract bool IsTriggered();
	}
}
