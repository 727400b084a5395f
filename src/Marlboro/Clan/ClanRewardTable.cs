using System.Collections.Generic;

using Marlboro.Xml;

namespace Marlboro.Clan
{
	/// <summary>
	/// The clan's rewards: the daily box by league tier grade (the items), the donation box's levels and
	/// their packages, and the season ranking's rewards.
	/// </summary>
	public class ClanRewardTable : BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>
	{
		private List<ClanDonationRewardData> donationRewards = new List<ClanDonationRewardData>();
		private List<SeasonCycleRewardData> seasonRewards = new List<SeasonCycleRewardData>();

		protected override void OnLoad(ClanRewardContainer loaded)
		{
			base.OnLoad(loaded);
			this.donationRewards = (loaded != null) ? new List<ClanDonationRewardData>(loaded.donationRewards) : new List<ClanDonationRewardData>();
			this.seasonRewards = (loaded != null) ? new List<SeasonCycleRewardData>(loaded.seasonRewards) : new List<SeasonCycleRewardData>();
			this.seasonRewards.Sort((a, b) => (a.SeasonCycle != b.SeasonCycle) ? a.SeasonCycle.CompareTo(b.SeasonCycle) : a.SeasonRank.CompareTo(b.SeasonRank));
		}

		/// <summary>
		/// The daily box's package for a tier grade: that grade's row, else the nearest lower grade's; 0 when
		/// there is none.
		/// </summary>
		public int GetDailyClanReward(int tierGrade)
		{
			DailyClanRewardData best = null;
			foreach (DailyClanRewardData data in Items.Values)
			{
				if (data.TierGrade <= tierGrade && (best == null || data.TierGrade > best.TierGrade))
				{
					best = data;
				}
			}
			return (best != null) ? best.PackageID : 0;
		}

		/// <summary>
		/// The donation level the points reach: the highest level whose total they reach, 0 below the first.
		/// </summary>
		public int GetDonationLevel(long donationPoint)
		{
			int level = 0;
			foreach (ClanDonationRewardData data in this.donationRewards)
			{
				if (data.TotalPoint <= donationPoint && data.Level > level)
				{
					level = data.Level;
				}
			}
			return level;
		}

		/// <summary>
		/// The donation points a level needs; 0 for a level the table doesn't have.
		/// </summary>
		public long GetMaxDonationTotalPoint(int level)
		{
			long total = 0;
			foreach (ClanDonationRewardData data in this.donationRewards)
			{
				if (data.Level == level && data.TotalPoint > total)
				{
					total = data.TotalPoint;
				}
			}
			return total;
		}

		/// <summary>
		/// The donation box's package at a level for a tier grade: that grade's row, else the nearest lower
		/// grade's; 0 when there is none.
		/// </summary>
		public int GetDonationLevelReward(int level, int tierGrade)
		{
			ClanDonationRewardData best = null;
			foreach (ClanDonationRewardData data in this.donationRewards)
			{
				if (data.Level == level && data.TierGrade <= tierGrade && (best == null || data.TierGrade > best.TierGrade))
				{
					best = data;
				}
			}
			return (best != null) ? best.PackageID : 0;
		}

		/// <summary>
		/// The season's reward rows by ascending rank. A season past the table's cycles uses the cycle it
		/// comes back to (season 1 of 3 cycles -> 1, season 4 -> 1, season 5 -> 2).
		/// </summary>
		public List<SeasonCycleRewardData> GetListSeasonReward(int season)
		{
			int cycle = this.GetCycle(season);
			return this.seasonRewards.FindAll(data => data.SeasonCycle == cycle);
		}

		/// <summary>
		/// The reward row of the season's band that holds the rank; null when the rank is past every band.
		/// </summary>
		public SeasonCycleRewardData GetSeasonReward(int season, int rank)
		{
			foreach (SeasonCycleRewardData data in this.GetListSeasonReward(season))
			{
				if (rank <= data.SeasonRank)
				{
					return data;
				}
			}
			return null;
		}

		private int GetCycle(int season)
		{
			int maxCycle = 0;
			foreach (SeasonCycleRewardData data in this.seasonRewards)
			{
				if (data.SeasonCycle == season)
				{
					return season;
				}
				if (data.SeasonCycle > maxCycle)
				{
					maxCycle = data.SeasonCycle;
				}
			}
			if (maxCycle <= 0 || season <= 0)
			{
				return season;
			}
			return ((season - 1) % maxCycle) + 1;
		}
	}
}
