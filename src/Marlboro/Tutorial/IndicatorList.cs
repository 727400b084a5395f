using MaldivesUnity.LitJson;

namespace Marlboro.Tutorial
{
	// A guide indicator the player has cleared (INDICATOR_LIST).
	public class IndicatorList
	{
		[JsonAttrib(Name = "INDICATOR_ID")]
		public int indicator_ID;
	}
}
