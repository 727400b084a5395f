/*
 * One invite reward mapped from JSON into public backing fields and read back through get-only
 * properties.
 */
using MaldivesUnity.LitJson;

namespace MaldivesUnity.Channel
{
	public class InviteRewardItem : IInviteReward
	{
		public InviteRewardItem()
		{
		}

		public string rewardType
		{
			get
			{
				return this._rewardType;
			}
		}

		public int amount
		{
			get
			{
				return this._amount;
			}
		}

		public int gameitemId
		{
			get
			{
				return this._gameitemId;
			}
		}

		[JsonAttrib(Name = "REWARD_TYPE")]
		public string _rewardType;

		[JsonAttrib(Name = "REWARD_AMOUNT")]
		public int _amount;

		/// <summary>
		/// Stays 0 when the mapper leaves it unset.
		/// </summary>
		[JsonAttrib(Name = "REWARD_GAMEITEM_ID")]
		public int _gameitemId = 0;
	}
}
