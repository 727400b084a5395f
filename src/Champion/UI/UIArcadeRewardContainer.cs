using System.Collections.Generic;
using Marlboro.Rewards;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The rewards of a match result: Set makes one reward icon (UICommonRewardIcon, copies of the
	/// item view) per reward in the grid, Play shows them one after another.
	/// </summary>
	public class UIArcadeRewardContainer : MonoBehaviour
	{
		[SerializeField]
		private UIGrid grid;

		/// <summary>
		/// The icon copied for each reward (hidden itself).
		/// </summary>
		[SerializeField]
		private UICommonRewardIcon itemView;

		[SerializeField]
		private float interval = 0.2f;

		private readonly List<UICommonRewardIcon> icons = new List<UICommonRewardIcon>();

		private List<RewardItem> rewards = new List<RewardItem>();

		public void Set(List<RewardItem> items)
		{
			rewards = items != null ? new List<RewardItem>(items) : new List<RewardItem>();
			if (itemView != null)
			{
				itemView.gameObject.SetActive(false);
			}

			Transform parent = grid != null ? grid.transform : transform;
			while (icons.Count < rewards.Count && itemView != null)
			{
				GameObject obj = NGUITools.AddChild(parent.gameObject, itemView.gameObject);
				icons.Add(obj.GetComponent<UICommonRewardIcon>());
			}
			for (int i = 0; i < icons.Count; ++i)
			{
				bool used = i < rewards.Count;
				icons[i].gameObject.SetActive(false);
				if (used)
				{
					icons[i].Init(rewards[i]);
				}
			}
			if (grid != null)
			{
				grid.Reposition();
			}
		}

		public void Play()
		{
			StopAllCoroutines();
			StartCoroutine(Show());
		}

		private System.Collections.IEnumerator Show()
		{
			for (int i = 0; i < icons.Count && i < rewards.Count; ++i)
			{
				icons[i].gameObject.SetActive(true);
				if (interval > 0f)
				{
					yield return new WaitForSeconds(interval);
				}
			}
		}
	}
}
