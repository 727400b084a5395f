namespace Marlboro.AI.Fuzzy
{
	// How the fight stands for the AI, from the boxers' DP ratios.
	public enum AiFuzzySituation
	{
		Neutral,
		Liveness,
		Defensive,
	}
}
