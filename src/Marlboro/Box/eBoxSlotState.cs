namespace Marlboro.Box
{
	// The state of a box in a slot as the server sends it (box_state): 2 once the box's time has run out and
	// it is ready to open (OutGameTutorialManager tests box_state == 2).
	public enum eBoxSlotState
	{
		Expired = 2,
	}
}
