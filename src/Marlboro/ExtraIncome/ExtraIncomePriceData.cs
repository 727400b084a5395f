using MaldivesUnity.LitJson;

namespace Marlboro.ExtraIncome
{
	// The part-time work's pay the player collected (REWARD_DATA), shown by the reward popup.
	public class ExtraIncomePriceData
	{
		[JsonAttrib(Name = "REWARD_TYPE")]
		public string RewardType;

		[JsonAttrib(Name = "REWARD_VALUE")]
		public int RewardValue;
	}
}
