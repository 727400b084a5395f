namespace Marlboro.Achievement
{
	// The kinds of mission: the daily ones, the repeated ones, the continuous (accumulating) ones, the
	// challenges, the achievements of the trophy case (medals), the hidden ones. UNLIMITED: no kind (all).
	public enum MissionType
	{
		UNLIMITED = 0,

		Daily = 1,
		DAILY = Daily,

		Repeat = 2,

		Continue = 3,
		ACCUMULATE = Continue,

		CHALLENGE = 4,

		ACHIEVEMENT = 5,
		med = ACHIEVEMENT,

		Hidden = 6,
	}
}
