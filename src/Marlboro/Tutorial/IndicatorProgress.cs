using MaldivesUnity.LitJson;

namespace Marlboro.Tutorial
{
	// The guide indicator set the player is on (CURRENT_INDICATOR_STATE; id 0: none) and its state.
	public class IndicatorProgress
	{
		[JsonAttrib(Name = "INDICATOR_ID")]
		public int indicator_ID;

		[JsonAttrib(Name = "STATE")]
		public eiNDICATORState State;
	}
}
