namespace Marlboro.Clan
{
	/// <summary>
	/// The clan rewards waiting for the player: the daily box, the donation box (for the donation points of
	/// the last period) and the season reward (the season and the clan's rank in it).
	/// </summary>
	public class ClanRewardInfo
	{
		public bool HasDailyReward;
		public bool HasDonationReward;
		public bool HasSeasonReward;
		public long LastDonationPoint;
		public int SeasonId;
		public int SeasonRank;
	}
}
