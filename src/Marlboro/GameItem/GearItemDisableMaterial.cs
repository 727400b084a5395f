namespace Marlboro.GameItem
{
	// What a gear may not be used as material for.
	public enum GearItemDisableMaterial
	{
		Combine,
	}
}
