namespace Marlboro.GameItem
{
	// The kinds of game items. GEAR, GLOVE, Glove and Battle (the gear a boxer fights with) are Gear under the other
	// names the code uses (one inventory container); a costume is named three ways (COSTUME, Costume, and Solid: an item kept whole in the inventory and
	// worn), a consumable three ways (CONSUME, Consumption, Consume): one kind each, the other names at the end.
	public enum GameItemCategory
	{
		Gear,
		WEAPON,
		MATERIAL,
		COSTUME,
		CONSUME,
		ALL_STAT,
		Costume = COSTUME,
		Solid = COSTUME,
		Consumption = CONSUME,
		Consume = CONSUME,
		GEAR = Gear,
		GLOVE = Gear,
		Glove = Gear,
		Battle = Gear,
	}
}
