namespace Marlboro.Shop
{
	// The filters of the glove shop.
	public enum eGloveShopType
	{
		ALL,
		MEGA_PUNCH,
		POWER_JAB,
		POWER_HOOK,
		POWER_UPPERCUT,
		HP,
	}
}
