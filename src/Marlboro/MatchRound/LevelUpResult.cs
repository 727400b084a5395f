namespace Marlboro.MatchRound
{
	// The player's level and experience (within the level) before and after a match.
	public class LevelUpResult
	{
		public int PREV_LEVEL;
		public int CURRENT_LEVEL;
		public long PREV_CEXP;
		public long CURRENT_CEXP;
	}
}
