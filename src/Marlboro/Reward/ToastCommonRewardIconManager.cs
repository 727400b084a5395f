using System.Collections.Generic;
using Champion.UI;
using MaldivesUnity;
using UnityEngine;

namespace Marlboro.Reward
{
	/// <summary>
	/// The reward toast line: shows reward toasts one after another in the reward toast view (a
	/// UIToast for the showing time with a UICommonRewardIcon in it). Unlike the text toasts, reward
	/// toasts queue up: each one received is shown. Update, called every frame by UIManager, starts
	/// the next one once nothing plays; Reset drops the one playing and those waiting.
	/// </summary>
	public class ToastCommonRewardIconManager
	{
		private readonly UIToast toast;

		private readonly UICommonRewardIcon icon;

		private readonly Queue<ToastCommonRewardIcon> waiting = new Queue<ToastCommonRewardIcon>();

		/// <summary>
		/// Loads the reward toast view under parent (prefabs/ui/common/toastcommonrewardicon); its
		/// UIToast stays hidden until a toast plays.
		/// </summary>
		public ToastCommonRewardIconManager(Transform parent)
		{
			GameObject prefab = ResourceManager.LoadPrefab("prefabs/ui/common/toastcommonrewardicon");
			GameObject obj = GameObjectUtils.AttatchObject(parent, prefab);
			if (obj == null)
			{
				return;
			}

			toast = obj.GetComponentInChildren<UIToast>(true);
			icon = obj.GetComponentInChildren<UICommonRewardIcon>(true);
			if (toast != null)
			{
				toast.gameObject.SetActive(false);
			}
		}

		public bool isPlaying
		{
			get { return toast != null && toast.isPlaying; }
		}

		public void Add(ToastCommonRewardIcon item)
		{
			if (item == null)
			{
				return;
			}
			waiting.Enqueue(item);
		}

		public void Update()
		{
			if (toast == null || isPlaying || waiting.Count == 0)
			{
				return;
			}

			ToastCommonRewardIcon next = waiting.Dequeue();
			if (icon != null)
			{
				icon.Init(next.rewards);
			}
			toast.Play();
		}

		public void Reset()
		{
			waiting.Clear();
			if (isPlaying)
			{
				toast.Stop();
			}
		}
	}
}
