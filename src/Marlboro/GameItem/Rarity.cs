namespace Marlboro.GameItem
{
	// A gear's grade; the grades are its numbers from 1 up.
	public enum Rarity
	{
		None,
	}
}
