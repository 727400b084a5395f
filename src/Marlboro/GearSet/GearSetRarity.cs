namespace Marlboro.GearSet
{
	// The grades of a gear set (a set takes the lowest grade of its pieces; E is the first).
	public enum GearSetRarity
	{
		E = 1,
	}
}
