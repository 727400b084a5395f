/*
 * The player's reward boxes: the slots holding the boxes won in fights, the winning-reward box that 10
 * winning points open, and the vehicles' time cuts.
 *
 * Game data (Intent): TIMEBOX_INFO (PlayerTimeBox: slot_list [{slot_id, box_id (0: empty), box_state
 *   (2 = eBoxSlotState.Expired: the box's time ran out, it is ready; else it is opening), box_time (UTC, when
 *   it is ready), ad_box (an ad may open it)}], winningbox_point, vehicle_use_cnt (time cuts used today)).
 * Requests (each answer carries TIMEBOX_INFO, the boxes as they are after it, and the player's changed
 * wealth and profile for PCDataManager.RefreshProfile):
 *   "TimeBox/RequestTimeBoxInfo"      -> TIMEBOX_INFO
 *   "TimeBox/RequestTimeCut"          SLOT_ID -> TIMEBOX_INFO (the box's box_time brought forward by
 *                                     NORMAL_TIME_CUT minutes, more with the staff that speeds boxes up; a
 *                                     vehicle use counted)
 *   "TimeBox/RequestWinningBoxOpen"   -> TIMEBOX_INFO (winningbox_point back to 0), BOX_ID (the box opened),
 *                                     REWARD_LIST [GameItemReward] (what it held, applied here)
 *   "TimeBox/RequestBoxOpen"          SLOT_ID -> as the winning box: the slot's ready box opened, the slot emptied
 *   "TimeBox/RequestBoxOpenNow"       SLOT_ID -> the same for a box still opening, for cash (GetOpenPrice)
 *   "TimeBox/RequestAdBoxOpen"        SLOT_ID, AD_ID -> the same for an ad box, for the ad just watched (AD_INFO_LIST)
 * Read from other answers: a fight's result (ResultChallengerMatch: TIMEBOX_INFO, GET_TIMEBOX_ID the box the
 *   fight won, 0 for none) and a box bought in the shop (ApplyRewardBox: get_box_item_list [GameItemReward]).
 */
using System;
using System.Collections.Generic;

using Champion.Advertisement;
using Marlboro.Advertisement;
using Marlboro.Box;
using Marlboro.GameCustomData;
using Marlboro.Rewards;
using Marlboro.SuperRich;
using Marlboro.UserData;
using Marlboro.Xml;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;

public static class TimeBoxService
{
	public delegate void OnTimeBoxInfo(MaldivesResult result, PlayerTimeBox timeBox);
	public delegate void OnTimeBoxAction(MaldivesResult result, PlayerTimeBox timeBox, Intent it);

	private const string TimeBoxAdName = "TimeBox";
	private const string OpenNowPriceName = "TIMEBOX_OPEN_NOW_PRICE";

	/// <summary>
	/// The player's boxes as the server last told them; null before the game data.
	/// </summary>
	public static PlayerTimeBox TimeBoxData { get; private set; }

	/// <summary>
	/// The box the last fight won (0: none), for the result screen.
	/// </summary>
	public static int resultTimeBoxID { get; private set; }

	/// <summary>
	/// The winning points before the last fight, for the result screen.
	/// </summary>
	public static int beforeWinningPoint { get; private set; }

	public static void Init(Intent it)
	{
		TimeBoxService.TimeBoxData = TimeBoxService.Read((it != null) ? it["TIMEBOX_INFO"] : null);
		TimeBoxService.resultTimeBoxID = 0;
		TimeBoxService.beforeWinningPoint = (TimeBoxService.TimeBoxData != null) ? TimeBoxService.TimeBoxData.winningbox_point : 0;
	}

	//--------------------------------------------------------------
	// The slots
	//--------------------------------------------------------------
	public static PlayerTimeBox.TimeBoxData GetTimeBox(int slotId)
	{
		return (TimeBoxService.TimeBoxData != null) ? TimeBoxService.TimeBoxData.GetTimeBox(slotId) : null;
	}

	public static int GetSlotCount(TimeBoxSlotState state)
	{
		if (TimeBoxService.TimeBoxData == null)
		{
			return 0;
		}
		return TimeBoxService.TimeBoxData.GetTimeBoxList().FindAll(box => box.CheckState(state)).Count;
	}

	/// <summary>
	/// A fight's box would find a slot.
	/// </summary>
	public static bool IsExistEmptySlot()
	{
		return TimeBoxService.GetSlotCount(TimeBoxSlotState.EMPTY) > 0;
	}

	/// <summary>
	/// A slot holds a box of that kind (BoxTable's id).
	/// </summary>
	public static bool IsExistTimeBox(int boxId)
	{
		if (TimeBoxService.TimeBoxData == null)
		{
			return false;
		}
		return TimeBoxService.TimeBoxData.GetTimeBoxList().Exists(box => !box.isEmpty && box.box_id == boxId);
	}

	/// <summary>
	/// Cash that opens the box now: TIMEBOX_OPEN_NOW_PRICE (GameCustomTable) a started minute of the time
	/// left; nothing for a ready box.
	/// </summary>
	public static int GetOpenPrice(PlayerTimeBox.TimeBoxData box)
	{
		if (box == null || box.isEmpty || box.isReady)
		{
			return 0;
		}
		TimeSpan remain = CommonUtil.GetRemainTime(box.box_time);
		GameCustomData price = GameCustomTable.Instance.FindOne(TimeBoxService.OpenNowPriceName);
		float perMinute = (price != null) ? price.GetFloat() : 0f;
		return (int)Math.Ceiling(Math.Ceiling(remain.TotalMinutes) * perMinute);
	}

	//--------------------------------------------------------------
	// Ads and vehicles
	//--------------------------------------------------------------
	/// <summary>
	/// An ad may open the slot's box.
	/// </summary>
	public static bool IsAdBox(int slotId)
	{
		PlayerTimeBox.TimeBoxData box = TimeBoxService.GetTimeBox(slotId);
		return box != null && !box.isEmpty && box.ad_box;
	}

	/// <summary>
	/// The time box's ad unit may be watched now.
	/// </summary>
	public static bool IsAdReady()
	{
		AdUnitData adData = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get(TimeBoxService.TimeBoxAdName);
		return adData != null && MonoSingleton<AdManager>.available && MonoSingleton<AdManager>.instance.IsReady(adData.ID);
	}

	/// <summary>
	/// The time cuts left today: one a vehicle the player owns, less those used.
	/// </summary>
	public static int GetWheelCount()
	{
		if (TimeBoxService.TimeBoxData == null || !MonoSingleton<PCDataManager>.available)
		{
			return 0;
		}
		int retain = MonoSingleton<PCDataManager>.instance.GetRetainCount(eSuperRichType.Vehicle);
		return Math.Max(0, retain - TimeBoxService.TimeBoxData.vehicle_use_cnt);
	}

	/// <summary>
	/// The time cuts that can be used now: those left, while a box is still opening.
	/// </summary>
	public static int GetWheelUseCount()
	{
		if (TimeBoxService.TimeBoxData == null)
		{
			return 0;
		}
		bool opening = TimeBoxService.TimeBoxData.GetTimeBoxList().Exists(box => !box.isEmpty && !box.isReady);
		return opening ? TimeBoxService.GetWheelCount() : 0;
	}

	//--------------------------------------------------------------
	// Requests
	//--------------------------------------------------------------
	public static void RequestTimeBoxInfo(OnTimeBoxInfo callback)
	{
		TimeBoxService.Send("TimeBox/RequestTimeBoxInfo", new JsonData(), (MaldivesResult result, JsonData ack) =>
		{
			if (callback != null)
			{
				callback(result, result.isSuccess ? TimeBoxService.TimeBoxData : null);
			}
		});
	}

	/// <summary>
	/// Cuts the opening time of the slot's box with a vehicle.
	/// </summary>
	public static void RequestTimeCut(int slotId, OnTimeBoxAction callback)
	{
		JsonData packet = new JsonData();
		packet["SLOT_ID"] = slotId;
		TimeBoxService.Send("TimeBox/RequestTimeCut", packet, (MaldivesResult result, JsonData ack) =>
		{
			if (callback != null)
			{
				callback(result, result.isSuccess ? TimeBoxService.TimeBoxData : null, null);
			}
		});
	}

	/// <summary>
	/// Opens the winning-reward box (10 points); the Intent holds BOX_ID and REWARD_LIST.
	/// </summary>
	public static void RequestWinningBoxOpen(OnTimeBoxAction callback)
	{
		TimeBoxService.Open("TimeBox/RequestWinningBoxOpen", new JsonData(), callback);
	}

	/// <summary>
	/// Opens the slot's box, ready by its time.
	/// </summary>
	public static void RequestBoxOpen(int slotId, OnTimeBoxAction callback)
	{
		JsonData packet = new JsonData();
		packet["SLOT_ID"] = slotId;
		TimeBoxService.Open("TimeBox/RequestBoxOpen", packet, callback);
	}

	/// <summary>
	/// Opens the slot's box still opening, for its price in cash.
	/// </summary>
	public static void RequestBoxOpenNow(int slotId, OnTimeBoxAction callback)
	{
		JsonData packet = new JsonData();
		packet["SLOT_ID"] = slotId;
		TimeBoxService.Open("TimeBox/RequestBoxOpenNow", packet, callback);
	}

	/// <summary>
	/// Opens the slot's ad box, for the time box's ad just watched.
	/// </summary>
	public static void RequestAdBoxOpen(int slotId, OnTimeBoxAction callback)
	{
		AdUnitData adData = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get(TimeBoxService.TimeBoxAdName);
		JsonData packet = new JsonData();
		packet["SLOT_ID"] = slotId;
		packet["AD_ID"] = (adData != null) ? adData.ID : 0;
		TimeBoxService.Open("TimeBox/RequestAdBoxOpen", packet, callback);
	}

	/// <summary>
	/// A box opened: its rewards applied; the Intent holds BOX_ID and REWARD_LIST.
	/// </summary>
	private static void Open(string url, JsonData packet, OnTimeBoxAction callback)
	{
		TimeBoxService.Send(url, packet, (MaldivesResult result, JsonData ack) =>
		{
			Intent it = null;
			if (result.isSuccess)
			{
				List<GameItemReward> rewards = ack.ContainsKey("REWARD_LIST") ? ack["REWARD_LIST"].ParseArray<GameItemReward>() : new List<GameItemReward>();
				RewardService.ApplyReward(rewards);
				MonoSingleton<AdManager>.instance.Refresh(ack);
				it = new Intent();
				it["BOX_ID"] = ack.ContainsKey("BOX_ID") ? (int)ack["BOX_ID"] : 0;
				it["REWARD_LIST"] = rewards;
			}
			if (callback != null)
			{
				callback(result, result.isSuccess ? TimeBoxService.TimeBoxData : null, it);
			}
		});
	}

	//--------------------------------------------------------------
	// Other answers
	//--------------------------------------------------------------
	/// <summary>
	/// A fight's result: the box it won and the boxes and points after it.
	/// </summary>
	public static void ResultChallengerMatch(JsonData ack)
	{
		TimeBoxService.beforeWinningPoint = (TimeBoxService.TimeBoxData != null) ? TimeBoxService.TimeBoxData.winningbox_point : 0;
		TimeBoxService.resultTimeBoxID = (ack != null && ack.ContainsKey("GET_TIMEBOX_ID") && ack["GET_TIMEBOX_ID"] != null) ? (int)ack["GET_TIMEBOX_ID"] : 0;
		TimeBoxService.Refresh(ack);
	}

	/// <summary>
	/// The contents of a box bought in the shop: applied, and handed back for the box-open popup; null
	/// when the answer holds none.
	/// </summary>
	public static List<GameItemReward> ApplyRewardBox(JsonData ack)
	{
		if (ack == null || !ack.ContainsKey("get_box_item_list") || ack["get_box_item_list"] == null)
		{
			return null;
		}
		List<GameItemReward> rewards = ack["get_box_item_list"].ParseArray<GameItemReward>();
		RewardService.ApplyReward(rewards);
		TimeBoxService.Refresh(ack);
		return rewards;
	}

	private static void Refresh(JsonData ack)
	{
		if (ack != null && ack.ContainsKey("TIMEBOX_INFO") && ack["TIMEBOX_INFO"] != null)
		{
			TimeBoxService.TimeBoxData = TimeBoxService.Read(ack["TIMEBOX_INFO"]);
		}
	}

	private static PlayerTimeBox Read(object value)
	{
		if (value is PlayerTimeBox)
		{
			return (PlayerTimeBox)value;
		}
		JsonData json = value as JsonData;
		return (json != null) ? JsonMapper.ToObject<PlayerTimeBox>(json.ToJson()) : null;
	}

	private static void Send(string url, JsonData packet, Action<MaldivesResult, JsonData> answer)
	{
		MaldivesUnityController.Instance.SendPacket(url, packet, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (result.isSuccess)
			{
				TimeBoxService.Refresh(ack);
				PCDataManager.instance.RefreshProfile(ack);
			}
			answer(result, ack);
		}));
	}
}
