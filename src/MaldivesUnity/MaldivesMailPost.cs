using System.Collections.Generic;

using Marlboro.Advertisement;
using Marlboro.Mail;
using Marlboro.Rewards;

namespace MaldivesUnity
{
	/// <summary>
	/// The player's mailbox: the mail list fetched through MailService and kept until something that sends
	/// mail (a reward, a purchase, a link) invalidates it; the friend-point mail list as last fetched.
	/// </summary>
	public class MaldivesMailPost : MaldivesBase<MaldivesMailPost>
	{
		// The ad a mail may be read through (AdTable's name).
		private const string MailAdName = "Mail";

		private bool mailInvalid = true;

		public List<MailData> MailList { get; private set; }

		public List<MailData> FriendPointMailList { get; private set; }

		/// <summary>
		/// The friend-point mails waiting, as last fetched.
		/// </summary>
		public int FriendPointMailCount
		{
			get { return (this.FriendPointMailList != null) ? this.FriendPointMailList.Count : 0; }
		}

		public override void Init(Intent it)
		{
			this.MailList = null;
			this.FriendPointMailList = null;
			this.Invalidate();
			base.Init(it);
		}

		/// <summary>
		/// The lists are fetched again on their next load.
		/// </summary>
		public void Invalidate()
		{
			this.mailInvalid = true;
		}

		public void LoadMail(MaldivesBase<MaldivesMailPost>.OnActionResult callback)
		{
			if (!this.mailInvalid && this.MailList != null)
			{
				MaldivesMailPost.Answer(callback, MaldivesResult.CreateSuccess());
				return;
			}
			this.isBusy = true;
			MailService.LoadMailList((MaldivesResult result, List<MailData> mails) =>
			{
				this.isBusy = false;
				if (result.isSuccess)
				{
					this.MailList = mails ?? new List<MailData>();
					this.mailInvalid = false;
				}
				MaldivesMailPost.Answer(callback, result);
			});
		}

		/// <summary>
		/// Fetches the friend-point mails each time (the gift-point tab asks on each entry and clears the list it had).
		/// </summary>
		public void LoadFriendPointMail(MaldivesBase<MaldivesMailPost>.OnActionResult callback)
		{
			this.isBusy = true;
			MailService.LoadFriendPointMailList((MaldivesResult result, List<MailData> mails) =>
			{
				this.isBusy = false;
				if (result.isSuccess)
				{
					this.FriendPointMailList = mails ?? new List<MailData>();
				}
				MaldivesMailPost.Answer(callback, result);
			});
		}

		/// <summary>
		/// Reads (claims) a mail; once read it leaves the lists.
		/// </summary>
		public void ReadMail(MailData mail, int? adId, MailService.OnReadMail callback)
		{
			MailService.ReadMail(mail, adId, (MaldivesResult result, MailReadResult data) =>
			{
				if (result.isSuccess)
				{
					if (this.MailList != null)
					{
						this.MailList.Remove(mail);
					}
					if (this.FriendPointMailList != null)
					{
						this.FriendPointMailList.Remove(mail);
					}
				}
				if (callback != null)
				{
					callback(result, data);
				}
			});
		}

		/// <summary>
		/// Reads (claims) the mails at once; the ones read leave the list.
		/// </summary>
		public void ReadAllMail(List<MailData> mails, MailService.OnReadAllMail callback)
		{
			MailService.ReadAllMail(mails, (MaldivesResult result, List<MailData> readList, List<GameItemReward> rewardList, Marlboro.UserData.ProfileData profile) =>
			{
				if (result.isSuccess && this.MailList != null)
				{
					this.MailList.RemoveAll(mail => readList.Exists(read => read.MailIdx == mail.MailIdx));
				}
				if (callback != null)
				{
					callback(result, readList, rewardList, profile);
				}
			});
		}

		/// <summary>
		/// Reads (claims) a mail; ad: it is the reward of the mail ad just watched, whose ad unit goes along.
		/// </summary>
		public void ReadMail(MailData mail, bool ad, MailService.OnReadMail callback)
		{
			int? adId = null;
			if (ad)
			{
				AdUnitData adUnit = AdTable.Instance.Get(MailAdName);
				if (adUnit != null)
				{
					adId = adUnit.ID;
				}
			}
			ReadMail(mail, adId, callback);
		}

		private static void Answer(MaldivesBase<MaldivesMailPost>.OnActionResult callback, MaldivesResult result)
		{
			if (callback != null)
			{
				callback(result);
			}
		}
	}
}
