using MaldivesUnity.LitJson;

namespace Marlboro.Achievement
{
	// An achievement of the player (ACHIEVEMENTS, ACHIEVEMENT_LIST): working on, or done and rewarded.
	public class AchievementStatus
	{
		[JsonAttrib(Name = "ACHIEVEMENT_ID")]
		public int AchievementID;

		[JsonAttrib(Name = "IS_REWARDED")]
		public bool isRewarded;
	}
}
