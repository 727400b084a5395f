namespace Marlboro.AI.Fuzzy
{
	// A fuzzy value read in three steps.
	public enum AiFuzzyValueStep3
	{
		Low,
		Medium,
		High,
	}
}
