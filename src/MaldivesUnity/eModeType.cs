namespace MaldivesUnity
{
	// The server's kinds of match (a match log's MODE_TYPE, a replay's mode).
	public enum eModeType
	{
		None = 0,
		Match = 1,
		MatchBoss = 2,
		PVP_DIVISION = 3,
		PhotoMatch = 4,
	}
}
