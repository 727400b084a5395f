using System.Collections.Generic;
using Marlboro.Rewards;

namespace Marlboro.DivisionLeague
{
	// The rewards of a division for the ranks up to RewardRange (from the rank after the previous range).
	public class DivisionLeagueReward
	{
		public int RewardRange;
		public List<RewardItem> Rewards = new List<RewardItem>();
	}
}
