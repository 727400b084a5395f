namespace Marlboro.Box
{
	// The state of a box in a slot.
	public enum eBoxSlotState
	{
		Expired,
	}
}
