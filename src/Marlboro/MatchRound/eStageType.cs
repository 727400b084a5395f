namespace Marlboro.MatchRound
{
	// The stages (backgrounds) a fight can be set on.
	public enum eStageType
	{
		Default,
		ChampionLeague,
		PhotoMatch,
	}
}
