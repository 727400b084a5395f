namespace Marlboro.Box
{
	// The state of a time-box slot.
	public enum TimeBoxSlotState
	{
		EMPTY,
		Using,
	}
}
