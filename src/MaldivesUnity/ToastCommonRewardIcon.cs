using System.Collections.Generic;
using Marlboro.Rewards;

namespace MaldivesUnity
{
	/// <summary>
	/// A toast that shows the icon of what the player just received (a mail's rewards, coins from
	/// a friend): ShowCommonRewardIcon puts it on UIManager's reward toast line.
	/// </summary>
	public class ToastCommonRewardIcon
	{
		public List<RewardItem> rewards { get; private set; }

		public static ToastCommonRewardIcon Create(IEnumerable<RewardItem> rewards)
		{
			ToastCommonRewardIcon toast = new ToastCommonRewardIcon();
			toast.rewards = rewards != null ? new List<RewardItem>(rewards) : new List<RewardItem>();
			return toast;
		}

		public void ShowCommonRewardIcon()
		{
			if (rewards.Count == 0)
			{
				return;
			}
			if (Champion.UI.UIManager.available)
			{
				Champion.UI.UIManager.instance.Add(this);
			}
		}
	}
}
