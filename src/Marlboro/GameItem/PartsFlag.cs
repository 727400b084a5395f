namespace Marlboro.GameItem
{
	// Where a body part is placed or what it replaces.
	public enum PartsFlag
	{
		None,
	}
}
