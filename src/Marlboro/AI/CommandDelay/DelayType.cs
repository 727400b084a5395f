namespace Marlboro.AI.CommandDelay
{
	// The kinds of wait before an AI command, by what the boxer is doing (the index of each kind in a
	// delay set). None: no wait.
	public enum DelayType
	{
		None = -1,
		Idle = 0,
		Hit,
		Attack,
		Evade,
		EvadeSuccess,
		Block,
	}
}
