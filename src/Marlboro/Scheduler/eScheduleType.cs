namespace Marlboro.Scheduler
{
	// The repeating periods the game custom table schedules (a row SCHEDULE_<type>: start, period).
	public enum eScheduleType
	{
		Season,
		CLAN_RANKING,
		CLAN_BOX_TIMER,
		ClanDonationReward,
	}
}
