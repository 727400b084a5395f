namespace Marlboro.MatchRound
{
	// How a boxer's mega punch went in the match: not landed, landed, knocked down, or won the match.
	public enum MegaPunchScore
	{
		None,
		Success,
		Down,
		PLAYER_WIN,
	}
}
