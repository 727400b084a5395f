namespace Marlboro.InGame
{
	// A boxer's state as the AI reads it: the state names of the boxer's graph, and EvadeSuccess for an
	// evade that dodged.
	public enum BoxerState
	{
		Invalid,
		Idle,
		Attack,
		Evade,
		EvadeSuccess,
		Block,
		BlockBroken,
		Down,
		Stand,
		Hit,
		Groggy,
		ClinchTry,
		Recovery,
		Clinch,
		WeavingSuccess,
	}
}
