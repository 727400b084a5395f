using Champion.SceneManagement;

namespace Champion.UI
{
	/// <summary>
	/// A short message shown for a moment over the screen (UIToast, driven by UIManager's toast
	/// line). Show puts it on the line; a toast shown while a scene change runs waits until a
	/// ToastTask of the new scene releases it, so it is not lost with the scene it was shown in.
	/// </summary>
	public class Toast
	{
		private static readonly System.Collections.Generic.Queue<Toast> held = new System.Collections.Generic.Queue<Toast>();

		public string message { get; private set; }

		public static Toast Create(string message)
		{
			Toast toast = new Toast();
			toast.message = message;
			return toast;
		}

		public void Show()
		{
			if (MonoSingleton<GameManager>.available)
			{
				GameSceneManager scenes = MonoSingleton<GameManager>.instance.sceneManager;
				if (scenes != null && scenes.isDone == false)
				{
					held.Enqueue(this);
					return;
				}
			}

			ReleaseHeld();
			if (UIManager.available)
			{
				UIManager.instance.Add(this);
			}
		}

		/// <summary>
		/// Puts the toasts held during a scene change on the toast line, oldest first.
		/// </summary>
		public static void ReleaseHeld()
		{
			while (held.Count > 0)
			{
				Toast toast = held.Dequeue();
				if (UIManager.available)
				{
					UIManager.instance.Add(toast);
				}
			}
		}
	}
}
