namespace Marlboro.MatchRound
{
	// The actions a boxer's match record lists in order.
	public enum ActionType
	{
		JAB,
		HOOK,
		UPPERCUT,
		EVADE,
		BLOCK,
		CLINCH,
	}
}
