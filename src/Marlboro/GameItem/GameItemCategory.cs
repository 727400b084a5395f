namespace Marlboro.GameItem
{
	// The kinds of game items. GEAR is Gear under the other name the code uses (one inventory container).
	public enum GameItemCategory
	{
		Gear,
		WEAPON,
		GEAR = Gear,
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
