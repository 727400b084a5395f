using System;

// What a glove may not be used as material for (GearItemData.disableMaterial): levelling up another glove,
// upgrading another glove's grade, combining (converting), a clan donation.
[Flags]
public enum DisableMaterial
{
	None = 0,
	LEVEL_UP = 1,
	GLOVE_UPGRADE = 2,
	CONVERT = 4,
	Donation = 8,
}
