namespace Marlboro.DivisionLeague
{
	// A player's place in the division league (DIVISION_LEAGUE_SCORE, PLAYER_LEAGUE_DATA): the division
	// (1 the first) and the league score.
	public class DivisionRankingItem
	{
		public int DIVISION;
		public long SCORE;
	}
}
