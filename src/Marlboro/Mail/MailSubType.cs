namespace Marlboro.Mail
{
	/// <summary>
	/// What a mail is (MailData.MailSubType): its sender and text come from the mail table's row of that kind
	/// (MailSubTypeData). The numbers are the server's.
	/// </summary>
	public enum MailSubType
	{
		NONE = 0,
		GIFT_AP_FROM_FRIEND = 1,
		PASSIVE_REWARD_FOR_AD = 2
	}
}
