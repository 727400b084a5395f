namespace Champion.UI.Gear
{
	/// <summary>
	/// The player's gear slots, by slot index: the main glove, the three sub-gloves, the helmet and
	/// the light robe.
	/// </summary>
	public enum GearSlotType : byte
	{
		MainGlove = 0,
		SubGlove1 = 1,
		SubGlove2 = 2,
		SubGlove3 = 3,
		Helmet = 4,
		RobeLight = 5,
	}
}
