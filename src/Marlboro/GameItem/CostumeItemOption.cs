namespace Marlboro.GameItem
{
	// The bonuses a costume gives.
	public enum CostumeItemOption
	{
		TakeDamageRate,
		DMG,
		SPEED,
		STAMINA,
		ST_DEC_RATE_WITH_READY,
		AvatarOption_DP,
		VAMPIRE_PUNCH_ON_ATTACK_ATTACK_UP,
	}
}
