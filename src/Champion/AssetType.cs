namespace Champion
{
	/// <summary>
	/// The player's currencies and counts the top menu shows (a menu style lists them by these
	/// names).
	/// </summary>
	public enum AssetType
	{
		Invalid = -1,
		Money,
		Cash,
		EnergyDrink,
		SkillPoint,
		StarDrink,
		LookChange,
		SCoin,
		Wheel,
		OCoin,
		GiftReceipt,
	}
}
