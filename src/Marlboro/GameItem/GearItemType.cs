namespace Marlboro.GameItem
{
	// The kinds of gear.
	public enum GearItemType
	{
		Armor,
		Weapon,
		WEAPON,
		GLOVE,
		ARMOR,
		Gear,
		Glove,
		Armour,
	}
}
