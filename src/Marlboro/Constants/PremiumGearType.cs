namespace Marlboro.Constants
{
	// The premium line of a gear (its frame and label in the gear views).
	public enum PremiumGearType
	{
		Normal,
		Exclusive,
		Omega,
	}
}
