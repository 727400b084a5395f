namespace Marlboro.MatchRound
{
	// Whom a buff or an AI freeze is about: the boxer itself, its opponent, or the buffs the client
	// adds on its own (not from skills).
	public enum BuffTarget
	{
		Boxer,
		Opponent,
		CLIENT,
	}
}
