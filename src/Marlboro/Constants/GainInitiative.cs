namespace Marlboro.Constants
{
	// Who took the initiative in a round: attacked first, hit first, both, or neither.
	public enum GainInitiative
	{
		None,
		Attack,
		Hit,
		Full,
		Not_io,
		Partial_io,
		io,
		io_Cumplete_io,
	}
}
