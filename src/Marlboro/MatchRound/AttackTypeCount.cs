namespace Marlboro.MatchRound
{
	// A count per attack type.
	public class AttackTypeCount
	{
		public int jab;
		public int hook;
		public int uppercut;

		public int total
		{
			get { return jab + hook + uppercut; }
		}
	}
}
