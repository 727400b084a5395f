namespace Marlboro.Constants
{
	// How big a win or a loss was, from the share of the lootable gold taken.
	public enum eResultWeight
	{
		PERFECT_WIN,
		NORMAL_WIN,
		SMALL_WIN,
		SMALL_LOSE,
		NORMAL_LOSE,
		PERFECT_LOSE,
	}
}
