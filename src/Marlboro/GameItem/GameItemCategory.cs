namespace Marlboro.GameItem
{
	// The kinds of game items. A costume is named three ways (COSTUME, Costume, and Solid: an item kept whole in the
	// inventory and worn): one kind, the other names at the end.
	public enum GameItemCategory
	{
		Gear,
		WEAPON,
		GEAR,
		MATERIAL,
		COSTUME,
		CONSUME,
		ALL_STAT,
		GLOVE,
		Consumption,
		Glove,
		Battle,
		Consume,
		Costume = COSTUME,
		Solid = COSTUME,
	}
}
