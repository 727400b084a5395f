namespace Marlboro.Stat
{
	// The phases of an evade.
	public enum EvadeState
	{
		Invalid,
		Begin,
		Evading,
		End,
	}
}
