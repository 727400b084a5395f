/*
 * Sends the mail requests to the server: downloading normal and friend-point mail lists, counting
 * unread mail, reading, deleting, and reading a glove-select mail with a chosen item. Each call
 * sends a JsonData request through SendPacket, parses the ack only on success, and then calls the
 * optional callback. On failure, the callback gets null or zero values. Only the two read calls
 * change local state: ReadMail marks items for refresh and updates ads and the profile, and
 * ReadGloveSelectMail applies the granted reward.
 */
using System;
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using Marlboro.Mail;
using Marlboro.Rewards;
using Champion.Advertisement;

public class MailService
{
	public delegate void OnLoadMailList(MaldivesResult result, List<MailData> mails);
	public delegate void OnLoadMailCount(MaldivesResult result, int mailCount);
	public delegate void OnReadMail(MaldivesResult result, MailReadResult data);
	public delegate void OnReadAllMail(MaldivesResult result, List<MailData> readList, List<GameItemReward> rewardList, Marlboro.UserData.ProfileData profile);
	public delegate void OnReadGloveSelectMail (MaldivesResult result, long mailIdx, GameItemReward rewardInfo);

	/// <summary>
	/// The request carries the name of the current locale's LangId as Language. MAIL_ARRAY is
	/// re-serialized to JSON text and then mapped to a MailData list.
	/// </summary>
	public static void LoadMailList(OnLoadMailList result)
	{
		JsonData data = new JsonData();
		data["Language"] = EnumUtil<Marlboro.StringTable.LangId>.Instance.GetEnumString( MaldivesLocale.userLanguage );
		MaldivesUnityController.Instance.SendPacket("Mail/DownloadMailList", data, delegate(MaldivesResult download_result, JsonData req, JsonData ack) 
		{
			List<MailData> mails = null;
			
			if (download_result.isSuccess)
			{
				mails = JsonMapper.ToObject<List<MailData>>(ack["MAIL_ARRAY"].ToJson());
			}
			
			if (result != null)
				result(download_result, mails);
		});
	}

	/// <summary>
	/// Works like LoadMailList, but against the friend-point endpoint, with an empty request and no
	/// language field.
	/// </summary>
	public static void LoadFriendPointMailList(OnLoadMailList result)
	{
		MaldivesUnityController.Instance.SendPacket("Mail/DownloadFriendPointMailList", new JsonData(), delegate(MaldivesResult download_result, JsonData req, JsonData ack) 
		{
			List<MailData> mails = null;
			
			if (download_result.isSuccess)
			{
				mails = JsonMapper.ToObject<List<MailData>>(ack["MAIL_ARRAY"].ToJson());
			}
			
			if (result != null)
				result(download_result, mails);
		});
	}

	/// <summary>
	/// The default sub_type of -1 means no SUB_TYPE filter is sent; any other value, such as 2, is
	/// sent as SUB_TYPE = 2. A failure reports a count of 0, so only result tells a failure apart
	/// from having no unread mail.
	/// </summary>
	public static void LoadUnreadMailCount(OnLoadMailCount result, int sub_type = -1)
	{
		JsonData data = new JsonData();
		if( sub_type != -1 )
			data["SUB_TYPE"] = sub_type;
		MaldivesUnityController.Instance.SendPacket("Mail/GetUnreadMailCount", data, delegate(MaldivesResult download_result, JsonData req, JsonData ack) 
		{
			int count = 0;
			
			if (download_result.isSuccess)
			{
				count = (int)ack["UNREAD_COUNT"];
			}
			
			if (result != null)
				result(download_result, count);
		});
	}

	/// <summary>
	/// Uses the same SUB_TYPE rule as LoadUnreadMailCount, but counts friend-point mail.
	/// </summary>
	public static void LoadUnreadFriendPointMailCount(OnLoadMailCount result, int sub_type = -1)
	{
		JsonData data = new JsonData();
		if( sub_type != -1 )
			data["SUB_TYPE"] = sub_type;
		MaldivesUnityController.Instance.SendPacket("Mail/GetUnreadFriendPointMailCount", data, delegate(MaldivesResult download_result, JsonData req, JsonData ack) 
		{
			int count = 0;
			
			if (download_result.isSuccess)
			{
				count = (int)ack["UNREAD_COUNT"];
			}
			
			if (result != null)
				result(download_result, count);
		});
	}
	
	/// <summary>
	/// mail is dereferenced for MailIdx, so it must not be null. The profile is replaced only when
	/// the DATA payload includes one.
	/// </summary>
	public static void ReadMail(MailData mail, int? adId, OnReadMail result)
	{
		JsonData data = new JsonData();
		data["MAIL_IDX"] = mail.MailIdx;
		AdService.Set (data, adId);

		var service = "Mail/ReadMail";
		MaldivesUnityController.Instance.SendPacket(service, data, delegate(MaldivesResult read_result, JsonData req, JsonData ack)
		{
			MailReadResult info = null;
			
			if (read_result.isSuccess)
			{
				info = JsonMapper.ToObject<MailReadResult>(ack["DATA"].ToJson());
				
				// These flags make the glove and costume data reload later, because reading a mail
				// may have granted items of either kind.
				GameItemManager.instance.needRefreshGloves = true;
				GameItemManager.instance.needRefreshCostume = true;
				
				AdManager.instance.Refresh (ack);

				if (info.profile != null)
				{
					PCDataManager.instance.InitProfile(info.profile);
				}
			}
			
			if (result != null)
				result(read_result, info);
		});
	}
	
	/// <summary>
	/// Reads (claims) several mails at once: DATA {mails, rewards, profile} comes back.
	/// </summary>
	public static void ReadAllMail(List<MailData> mails, OnReadAllMail result)
	{
		JsonData list = new JsonData();
		list.SetJsonType(JsonType.Array);
		foreach (MailData mail in mails)
		{
			list.Add(mail.MailIdx);
		}
		JsonData data = new JsonData();
		data["MAIL_IDX_LIST"] = list;
		MaldivesUnityController.Instance.SendPacket("Mail/ReadAllMail", data, delegate(MaldivesResult read_result, JsonData req, JsonData ack)
		{
			List<MailData> read = null;
			List<GameItemReward> rewards = null;
			Marlboro.UserData.ProfileData profile = null;
			if (read_result.isSuccess)
			{
				read = JsonMapper.ToObject<List<MailData>>(ack["DATA"]["mails"].ToJson());
				rewards = JsonMapper.ToObject<List<GameItemReward>>(ack["DATA"]["rewards"].ToJson());
				profile = JsonMapper.ToObject<Marlboro.UserData.ProfileData>(ack["DATA"]["profile"].ToJson());
				GameItemManager.instance.needRefreshGloves = true;
				GameItemManager.instance.needRefreshCostume = true;
				PCDataManager.instance.InitProfile(profile);
			}
			if (result != null)
				result(read_result, read, rewards, profile);
		});
	}

	/// <summary>
	/// Only the mail index is sent, and the ack is ignored, so the callback receives just the
	/// result.
	/// </summary>
	public static void DeleteMail(MailData mail, Action<MaldivesResult> callback)
	{
		JsonData data = new JsonData();
		data["MAIL_IDX"] = mail.MailIdx;
		
		var service = "Mail/DeleteMail";
		MaldivesUnityController.Instance.SendPacket(service, data, delegate(MaldivesResult result, JsonData req, JsonData ack) 
		{
			if (callback != null)
				callback(result);
		});
	}

	/// <summary>
	/// glovesId is sent as GEAR_ID. The reported mail index comes from the ack rather than from the
	/// argument, and is 0 on failure. The reward is applied before the callback runs.
	/// </summary>
	public static void ReadGloveSelectMail (long mailIdx, int glovesId, OnReadGloveSelectMail result)
	{
		JsonData data = new JsonData();
		data["MAIL_IDX"] = mailIdx;
		data ["GEAR_ID"] = glovesId;
		
		MaldivesUnityController.Instance.SendPacket("Mail/ReadGloveSelectMail", data, delegate(MaldivesResult purchase_result,JsonData req,JsonData ack) {
			long mail_idx = 0;
			GameItemReward rewardInfo = null;
			if(purchase_result.isSuccess)
			{
				mail_idx = (long)ack["MAIL_IDX"];
				rewardInfo = JsonMapper.ToObject<GameItemReward>(ack["REWARD_INFO"].ToJson());
				RewardService.ApplyReward(rewardInfo);
			}
			
			if(result != null)
				result(purchase_result,mail_idx,rewardInfo);
		});
	}
}
