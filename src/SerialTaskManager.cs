using System.Collections.Generic;

/// <summary>
/// Runs the game's queued tasks (popups, toasts) one at a time, the highest priority first, each
/// once its trigger has fired and no scene change is running; the next task starts when the
/// running one is done.
/// </summary>
public class SerialTaskManager : MonoSingleton<SerialTaskManager>
{
	private readonly List<SerialTask> tasks = new List<SerialTask>();

	private SerialTask running;

	public int Count
	{
		get { return tasks.Count + (running != null ? 1 : 0); }
	}

	public void AddSerialTask(SerialTask task)
	{
		if (task == null)
		{
			return;
		}
		tasks.Add(task);
	}

	public override void OnReset()
	{
		tasks.Clear();
		running = null;
	}

	void Update()
	{
		if (running != null)
		{
			if (!running.isDone)
			{
				return;
			}
			running = null;
		}

		if (tasks.Count == 0 || SceneChanging())
		{
			return;
		}

		SerialTask next = null;
		foreach (SerialTask task in tasks)
		{
			if (!task.CanStart())
			{
				continue;
			}
			if (next == null || task.priority > next.priority || (task.priority == next.priority && task.order < next.order))
			{
				next = task;
			}
		}
		if (next == null)
		{
			return;
		}

		tasks.Remove(next);
		if (next.Run() && !next.isDone)
		{
			running = next;
		}
	}

	private static bool SceneChanging()
	{
		if (!MonoSingleton<GameManager>.available)
		{
			return false;
		}
		Champion.SceneManagement.GameSceneManager scenes = MonoSingleton<GameManager>.instance.sceneManager;
		return scenes != null && !scenes.isDone;
	}
}
