using System.Collections.Generic;
using Marlboro.Rewards;

namespace Marlboro.DivisionLeague
{
	// The division league's rewards by division and rank range, per week (rows of week 0 serve the weeks
	// without rows of their own), and the weeks that reset the ranking.
	public class DivisionLeagueTable : Marlboro.Xml.BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>
	{
		// The rows of the week (or of week 0) for the division and reward type, by rank range.
		private List<DivisionLeagueGrade> FindRows(int week, int division, int type, bool bonus)
		{
			List<DivisionLeagueGrade> rows = FindAll(g => g.week == week && g.division == division && g.type == type && g.bonus == bonus);
			if (rows.Count == 0 && week != 0)
			{
				rows = FindAll(g => g.week == 0 && g.division == division && g.type == type && g.bonus == bonus);
			}
			rows.Sort((a, b) => a.rankMax.CompareTo(b.rankMax));
			return rows;
		}

		// The rewards of the rank (1 the first) in the division that week; an empty list past the last range.
		public List<RewardItem> GetRewardItem(int week, int division, int rank = 1, int type = 0, bool bonus = false)
		{
			foreach (DivisionLeagueGrade row in FindRows(week, division, type, bonus))
			{
				if (rank <= row.rankMax)
				{
					return new List<RewardItem>(RewardTable.Instance.GetPackageItem(row.packageId));
				}
			}
			return new List<RewardItem>();
		}

		// Every rank range of the division that week with its weekly rewards, first ranks first.
		public List<DivisionLeagueReward> GetRewards(int division, int week)
		{
			List<DivisionLeagueReward> rewards = new List<DivisionLeagueReward>();
			foreach (DivisionLeagueGrade row in FindRows(week, division, 0, false))
			{
				DivisionLeagueReward reward = new DivisionLeagueReward();
				reward.RewardRange = row.rankMax;
				reward.Rewards.AddRange(RewardTable.Instance.GetPackageItem(row.packageId));
				rewards.Add(reward);
			}
			return rewards;
		}

		public bool isRankingReset(int week)
		{
			return FindOne(g => g.week == week && g.resetRanking) != null;
		}
	}
}
