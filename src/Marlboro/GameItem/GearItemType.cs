namespace Marlboro.GameItem
{
	// The kinds of gear. The code names each kind under several spellings: they are one value (the table's
	// GearType may use any of them).
	public enum GearItemType
	{
		Armor = 0,
		Weapon = 1,
		WEAPON = Weapon,
		GLOVE = Weapon,
		ARMOR = Armor,
		Gear = 2,
		Glove = Weapon,
		Armour = Armor,
	}
}
