namespace Marlboro.MatchBot
{
	// How the league search looks for an opponent: the usual search, a blind one (the opponent shown only
	// in the fight), or a free one (no cost).
	public enum OpponentSearchType
	{
		Invalid = -1,
		Default = 0,
		Blind = 1,
		Free = 2,
	}
}
