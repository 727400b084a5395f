namespace Marlboro.GameItem
{
	// The kinds of game items.
	public enum GameItemCategory
	{
		Gear,
		WEAPON,
		GEAR,
		MATERIAL,
		COSTUME,
		CONSUME,
		Costume,
		ALL_STAT,
		GLOVE,
		Consumption,
		Glove,
		Battle,
		Consume,
		Solid,
	}
}
