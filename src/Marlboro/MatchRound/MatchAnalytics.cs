namespace Marlboro.MatchRound
{
	// What a match result request reports (MATCH_ANALYTICS, written as JSON): both boxers' levels and HP,
	// the winner, the time and rounds played, both boxers' match records, and how the match was won.
	public class MatchAnalytics
	{
		public int PlayerLevel;
		public int EnemyLevel;
		public int PlayerCurrentHP;
		public int EnemyCurrentHP;
		public int PlayerMaxHP;
		public int EnemyMaxHP;
		public eWinnerType Winner;
		public int PlayedRoundTime;
		public int CurrentRoundCount;
		public GameResultAttribute PlayerAnalytics;
		public GameResultAttribute EnemyAnalytics;
		public bool isAutoPlaying;
		public bool isPerfectKo;
		public bool isCleanKo;
	}
}
