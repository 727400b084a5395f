namespace Marlboro.StringTable
{
	// The options popup's choices the game reads outside it: the graphic quality levels, as Options.quality
	// keeps them (1 full resolution, 2 and 3 divided by Constants' medium and low divisions).
	public static class OptionPopup
	{
		public enum QualityType
		{
			High = 1,
			Middle = 2,
			Low = 3,
		}
	}
}
