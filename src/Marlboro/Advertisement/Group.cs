namespace Marlboro.Advertisement
{
	// The groups of ad placements that reset together.
	public enum Group
	{
		None,
		Fight,
	}
}
