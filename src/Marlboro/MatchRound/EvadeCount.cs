namespace Marlboro.MatchRound
{
	// Evades that worked and that failed (of a clinch).
	public class EvadeCount
	{
		public int evade_success;
		public int evade_fail;
	}
}
