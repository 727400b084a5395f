namespace Marlboro.GameItem
{
	// The kinds of game items. Consume and Consumption are other names of CONSUME (the callers use all three for the
	// consumables).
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
		Glove,
		Battle,
		Solid,
		Consumption = CONSUME,
		Consume = CONSUME,
	}
}
