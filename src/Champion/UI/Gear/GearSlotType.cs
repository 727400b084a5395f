namespace Champion.UI.Gear
{
	/// <summary>
	/// The player's gear slots, by slot index: the main glove (GameItemManager.GloveMainSlotIndex), the
	/// sub-gloves (the glove cost counts slots 2 to 4), the helmet and the light robe (the last gear
	/// slot, GameItemManager.GetArmor's 7).
	/// </summary>
	public enum GearSlotType : byte
	{
		MainGlove = 2,
		SubGlove1 = 3,
		SubGlove2 = 4,
		SubGlove3 = 5,
		Helmet = 6,
		RobeLight = 7,
	}
}
