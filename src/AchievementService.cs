/*
 * Wraps the server's achievement requests, one static method per request. Each builds a JsonData
 * body, sends it through MaldivesUnityController.Instance.SendPacket and parses the reply inside
 * the reply callback. Every method hands its delegate the MaldivesResult plus the parsed data, and
 * the data arguments stay null when the request failed. Only the two complete methods change
 * client state, by applying rewards through RewardService and refreshing PCDataManager; the load,
 * update and register calls just parse and report. Any callback may be null, because each one is
 * called with the null-conditional operator.
 */
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using Marlboro.Achievement;
using Marlboro.Rewards;
using Marlboro.Stat;
using Marlboro.SuperRich;
using UnityEngine;

public class AchievementService
{
	/// <summary>
	/// These delegates are the callback shapes; their list or status arguments are null whenever
	/// the request failed.
	/// </summary>
	public delegate void OnLoadAchievement(MaldivesResult result, List<AchievementStatus> achivementList);

	public delegate void OnAchievementComplete(MaldivesResult result, AchievementStatus complete, List<GameItemReward> rewards);

	public delegate void OnLoadRepeatAchievement(MaldivesResult result, List<RepeatAchievementStatus> list);

	public delegate void OnRegisterAchievement(MaldivesResult result, List<AchievementStatus> achvStatus, List<RepeatAchievementStatus> repeatStatus);

	public delegate void OnRepeatAchievementComplete(MaldivesResult result, RepeatAchievementStatus status, List<GameItemReward> rewards);

	public delegate void OnRepeatAchievementUpdate(MaldivesResult result, RepeatAchievementStatus status);

	/// <summary>
	/// Debug buttons drawn with GUILayout, so this must run inside an OnGUI pass. Each click sends
	/// a real request with fixed ids and a null callback, so nothing reports the reply back.
	/// </summary>
	public static void OnGUITest()
	{
		if (GUILayout.Button("Get Repeat Achievement"))
		{
			LoadRepeatAchievement(null);
		}
		if (GUILayout.Button("Update Repeat Achievement"))
		{
			UpdateRepeatAchievement(168, 1008, null);
		}
		if (GUILayout.Button("Complete Repeat Achievement"))
		{
			CompleteRepeatAchievement(168, null);
		}
	}

	public static void LoadAchievement(OnLoadAchievement result)
	{
		MaldivesUnityController.Instance.SendPacket("Achievement/RequestAchievementList", new JsonData(), delegate(MaldivesResult download_result, JsonData req, JsonData ack)
		{
			List<AchievementStatus> achievementList = null;
			// A failed request leaves the list null rather than empty. So does an ACHIEVEMENT_LIST
			// that is not an array after DeclareArray. An empty array yields an empty list.
			if (download_result.isSuccess)
			{
				JsonData jsonData = ack["ACHIEVEMENT_LIST"];
				jsonData.DeclareArray();
				if (jsonData.IsArray)
				{
					achievementList = new List<AchievementStatus>();
					for (int index = 0; index < jsonData.Count; index++)
					{
						AchievementStatus item = JsonMapper.ToObject<AchievementStatus>(jsonData[index].ToJson());
						achievementList.Add(item);
					}
				}
			}
			result?.Invoke(download_result, achievementList);
		});
	}

	public static void CompleteAchievement(int achievementID, OnAchievementComplete result)
	{
		JsonData jsonData = new JsonData();
		jsonData["ACHIEVEMENT_ID"] = achievementID;
		MaldivesUnityController.Instance.SendPacket("Achievement/RequestAchievementComplete", jsonData, delegate(MaldivesResult complete_result, JsonData req, JsonData ack)
		{
			AchievementStatus complete = null;
			List<GameItemReward> rewards = null;
			StatItem statItem = null;
			StatData statData = null;
			// Every key in the reply is optional. SUPERRICH_INFO and SUPERRICH_SLOT update
			// PCDataManager as they arrive, and a missing REWARD_LIST leaves rewards null.
			if (complete_result.isSuccess)
			{
				if (ack.ContainsKey("SUPERRICH_INFO"))
				{
					List<SuperRichInfo> info = JsonMapper.ToObject<List<SuperRichInfo>>(ack["SUPERRICH_INFO"].ToJson());
					PCDataManager.instance.InitSuperRich(info);
				}
				if (ack.ContainsKey("SUPERRICH_SLOT"))
				{
					SuperRichSlot superRichSlot = JsonMapper.ToObject<SuperRichSlot>(ack["SUPERRICH_SLOT"].ToJson());
					PCDataManager.instance.SetEquipInfo(superRichSlot);
				}
				if (ack.ContainsKey("REWARD_LIST"))
				{
					rewards = JsonMapper.ToObject<List<GameItemReward>>(ack["REWARD_LIST"].ToJson());
				}
				// CHANGED_STAT wins over PLAYER_STAT: when both are present only the changed stat
				// is applied. ApplyBoxerStats runs after whichever UpdateStat took place.
				if (ack.ContainsKey("CHANGED_STAT"))
				{
					statItem = JsonMapper.ToObject<StatItem>(ack["CHANGED_STAT"].ToJson());
					if (statItem != null)
					{
						PCDataManager.instance.stats.UpdateStat(statItem);
						PCDataManager.instance.ApplyBoxerStats();
					}
				}
				else if (ack.ContainsKey("PLAYER_STAT"))
				{
					statData = JsonMapper.ToObject<StatData>(ack["PLAYER_STAT"].ToJson());
					if (statData != null)
					{
						PCDataManager.instance.stats.UpdateStat(statData);
						PCDataManager.instance.ApplyBoxerStats();
					}
				}
				// The returned status is built locally from the requested id and marked rewarded;
				// it is not read from the reply.
				complete = new AchievementStatus
				{
					AchievementID = achievementID,
					isRewarded = true
				};
				// Profile and shop are refreshed from the whole reply, then rewards are applied,
				// all before the caller's callback runs.
				PCDataManager.instance.RefreshProfile(ack);
				PCDataManager.instance.RefreshShop(ack);
				RewardService.ApplyReward(rewards);
			}
			result?.Invoke(complete_result, complete, rewards);
		});
	}

	public static void LoadRepeatAchievement(OnLoadRepeatAchievement result)
	{
		MaldivesUnityController.Instance.SendPacket("Achievement/RequestRepeatAchievementList", new JsonData(), delegate(MaldivesResult download_result, JsonData req, JsonData ack)
		{
			List<RepeatAchievementStatus> repeatAchievementList = null;
			if (download_result.isSuccess)
			{
				// Unlike LoadAchievement, the whole ACHIEVEMENT_LIST is mapped in one call, with
				// no DeclareArray step.
				repeatAchievementList = JsonMapper.ToObject<List<RepeatAchievementStatus>>(ack["ACHIEVEMENT_LIST"].ToJson());
			}
			result?.Invoke(download_result, repeatAchievementList);
		});
	}

	public static void CompleteRepeatAchievement(int achievementID, OnRepeatAchievementComplete result)
	{
		JsonData jsonData = new JsonData();
		jsonData["ACHIEVEMENT_ID"] = achievementID;
		MaldivesUnityController.Instance.SendPacket("Achievement/RequestCompleteRepeatAchievement", jsonData, delegate(MaldivesResult complete_result, JsonData req, JsonData ack)
		{
			RepeatAchievementStatus repeatAchievementStatus = null;
			List<GameItemReward> list = null;
			if (complete_result.isSuccess)
			{
				// The reply is read for ACHIEVEMENT_DATA, REWARD_LIST and USER_DATA. The profile
				// is refreshed from the USER_DATA sub-object, not from the whole reply as
				// CompleteAchievement does.
				repeatAchievementStatus = JsonMapper.ToObject<RepeatAchievementStatus>(ack["ACHIEVEMENT_DATA"].ToJson());
				list = JsonMapper.ToObject<List<GameItemReward>>(ack["REWARD_LIST"].ToJson());
				RewardService.ApplyReward(list);
				PCDataManager.instance.RefreshProfile(ack["USER_DATA"]);
			}
			result?.Invoke(complete_result, repeatAchievementStatus, list);
		});
	}

	/// <summary>
	/// Sends a new value for a repeat achievement and hands back the server's status; nothing is
	/// applied locally.
	/// </summary>
	public static void UpdateRepeatAchievement(int achievementID, int achievementValue, OnRepeatAchievementUpdate result)
	{
		JsonData jsonData = new JsonData();
		jsonData["ACHIEVEMENT_ID"] = achievementID;
		jsonData["ACHIEVEMENT_VALUE"] = achievementValue;
		MaldivesUnityController.Instance.SendPacket("Achievement/RequestUpdateRepeatAchievement", jsonData, delegate(MaldivesResult update_result, JsonData req, JsonData ack)
		{
			RepeatAchievementStatus repeatAchievementStatus = null;
			if (update_result.isSuccess)
			{
				repeatAchievementStatus = JsonMapper.ToObject<RepeatAchievementStatus>(ack["ACHIEVEMENT_DATA"].ToJson());
			}
			result?.Invoke(update_result, repeatAchievementStatus);
		});
	}

	public static void RegisterAchievementList(List<int> list, OnRegisterAchievement result)
	{
		// A null list returns before sending anything and without invoking the callback, so a
		// caller waiting on it gets no reply. An empty list is still sent.
		if (list == null)
		{
			return;
		}
		JsonData jsonData = new JsonData();
		// The ids are serialised and parsed back to form a JSON array, so a list holding 3 and 5
		// is sent as [3,5].
		jsonData["ACHIEVEMENT_LIST"] = JsonMapper.ToObject(JsonMapper.ToJson(list));
		MaldivesUnityController.Instance.SendPacket("Achievement/RequestAchievementRegister", jsonData, delegate(MaldivesResult register_result, JsonData req, JsonData ack)
		{
			List<AchievementStatus> achievementStatusList = null;
			List<RepeatAchievementStatus> repeatAchievementStatusList = null;
			if (register_result.isSuccess)
			{
				// Either list may be absent from the reply, and a missing one reaches the callback
				// as null.
				if (ack.ContainsKey("ACHIEVEMENT_LIST"))
				{
					achievementStatusList = JsonMapper.ToObject<List<AchievementStatus>>(ack["ACHIEVEMENT_LIST"].ToJson());
				}
				if (ack.ContainsKey("REPEAT_ACHIEVEMENT_LIST"))
				{
					repeatAchievementStatusList = JsonMapper.ToObject<List<RepeatAchievementStatus>>(ack["REPEAT_ACHIEVEMENT_LIST"].ToJson());
				}
			}
			result?.Invoke(register_result, achievementStatusList, repeatAchievementStatusList);
		});
	}
}
