using MaldivesUnity.LitJson;

namespace Marlboro.Achievement
{
	// A repeated or daily mission of the player (ACHIEVEMENT_LIST, ACHIEVEMENT_DATA): its count so far and
	// how many times it was rewarded.
	public class RepeatAchievementStatus
	{
		[JsonAttrib(Name = "ACHIEVEMENT_ID")]
		public int AchievementID;

		[JsonAttrib(Name = "CURRENT_COUNT")]
		public int CurrentCount;

		[JsonAttrib(Name = "REWARDED_COUNT")]
		public int RewardedCount;
	}
}
