using Marlboro.MatchRound;

namespace Marlboro.Notification
{
	/// <summary>
	/// How a fight went, as a game result request sends it (MATCH_ANALYTICS): both boxers' levels and hit
	/// points, the winner, the time and rounds played, each boxer's counts of the fight (GameResultAttribute),
	/// how it was won and whether the player let the fight play itself. Each match mode's analytics adds the
	/// fields its server needs.
	/// </summary>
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
