using System;
using System.Collections.Generic;

using Marlboro.Rewards;

namespace Marlboro
{
	/// <summary>
	/// An attendance stamp card (game data STAMP_LIST): its title, the days it runs (UTC), and the reward
	/// of each day stamped, in the order of the days.
	/// </summary>
	public class Stamp
	{
		/// <summary>
		/// The reward of one day of the card (StampDay counts from 1).
		/// </summary>
		public class StampRewardItemInfo
		{
			public int StampDay;
			public RewardItem Reward;
		}

		public int StampIdx;
		public string StampTitle;
		public DateTime StartTime;
		public DateTime EndTime;
		public List<StampRewardItemInfo> RewardInfo = new List<StampRewardItemInfo>();
	}
}
