namespace Marlboro.Achievement
{
	// How a completed achievement is rewarded: by the player's tap, or at once.
	public enum AchievementSuccessType
	{
		Manual,
		Auto,
	}
}
