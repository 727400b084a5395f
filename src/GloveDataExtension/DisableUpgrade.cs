using System;

namespace GloveDataExtension
{
	// What a glove itself may not go through (GearItemData.disableUpgrade): levelling up, going past its limit,
	// being combined (converted), and the screen's upgrade and grade-up (permanent) buttons.
	[Flags]
	public enum DisableUpgrade
	{
		None = 0,
		LEVEL_UP = 1,
		LIMITED_OVER = 2,
		CONVERT = 4,
		CLICK_UPGRADE = 8,
		CLICK_PERMANENTLY = 16,
	}
}
