using System.Collections.Generic;

using Marlboro.Rewards;
using Marlboro.UserData;

namespace Marlboro.Mail
{
	/// <summary>
	/// The answer to reading (claiming) a mail (DATA): the mail, the rewards it gave, and the player's profile
	/// after it when the rewards changed it.
	/// </summary>
	public class MailReadResult
	{
		public MailData mail;
		public List<GameItemReward> rewards;
		public ProfileData profile;
	}
}
