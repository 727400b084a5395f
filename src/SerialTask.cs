using MaldivesUnity;

/// <summary>
/// A step of SerialTaskManager's queue (a popup to show, the toasts to release): it starts once its
/// trigger fires and no other task is running, and the next one waits until it is done.
/// </summary>
public abstract class SerialTask
{
	private static int nextOrder = 0;

	public SerailTaskTrigger trigger { get; private set; }

	/// <summary>
	/// Higher runs first (SerialTaskPriority); tasks of one priority run in the order added.
	/// </summary>
	public int priority { get; private set; }

	public int order { get; private set; }

	protected SerialTask(SerailTaskTrigger trigger, int priority)
	{
		this.trigger = trigger;
		this.priority = priority;
		this.order = nextOrder++;
	}

	public bool CanStart()
	{
		return trigger == null || trigger.IsTriggered();
	}

	/// <summary>
	/// Starts the task; false when it had nothing to do (it is then dropped at once).
	/// </summary>
	public abstract bool Run();

	public abstract bool isDone { get; }
}
