using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The toast on the screen (the toast prefab's child): Set puts the message in its label, Play
	/// shows it for its duration and hides it again, Stop hides it at once.
	/// </summary>
	public class UIToast : MonoBehaviour
	{
		[SerializeField]
		private UILabel label;

		[SerializeField]
		private float duration = 2.0f;

		private float remain;

		public bool isPlaying
		{
			get { return remain > 0f && gameObject.activeSelf; }
		}

		public void Set(Toast toast)
		{
			if (label != null)
			{
				label.text = toast != null ? toast.message : string.Empty;
			}
		}

		public void Play()
		{
			remain = duration > 0f ? duration : 0.01f;
			gameObject.SetActive(true);
		}

		public void Stop()
		{
			remain = 0f;
			gameObject.SetActive(false);
		}

		void Update()
		{
			if (remain <= 0f)
			{
				return;
			}
			remain -= Time.unscaledDeltaTime;
			if (remain <= 0f)
			{
				Stop();
			}
		}
	}
}
