namespace Marlboro.GearSet
{
	// The grades of a gear set.
	public enum GearSetRarity
	{
		E,
	}
}
