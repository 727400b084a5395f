using System;

using Marlboro.Rewards;

namespace Marlboro.Mail
{
	/// <summary>
	/// A mail of the player's mailbox (MAIL_ARRAY): who sent it, its text, the reward it holds (its kind:
	/// "W" wealth, "A" stamina, "P" points, "I" an item, "E" a box, and the item's id), until when it can be
	/// claimed, and whether claiming it shows an ad first.
	/// </summary>
	public class MailData
	{
		public long MailIdx;
		public MailSubType MailSubType;
		public long FromMemberIdx;
		public string SenderName;
		public string SenderProfileImgUrl;
		public string MailContent;
		public RewardItem MailReward;
		public string RewardItemType;
		public int RewardItemID;
		public bool IsAdvertisement;
		public DateTime ExpireDate;
	}
}
