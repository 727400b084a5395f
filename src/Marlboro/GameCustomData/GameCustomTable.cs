/*
 * Wraps the base id-keyed table with a second index by setting name, which OnLoad rebuilds on each
 * load. Every typed getter goes through FindOne. When a setting is missing, the getter returns its
 * type's default or a fixed fallback. Schedule queries parse the row text on every call, then
 * share GetPeriod to find the current period's number and end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Marlboro.Scheduler;

namespace Marlboro.GameCustomData
{
	// The game's named settings (GameCustomData rows), read by name. A setting the table lacks reads as 0,
	// false, an empty span or null. Schedules are rows SCHEDULE_<eScheduleType> = "<start, UTC>,<period seconds>":
	// the period that holds a moment is numbered from 1 at the start.
	public class GameCustomTable : global::BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>
	{
		private readonly Dictionary<string, GameCustomData> byName = new Dictionary<string, GameCustomData>();

		protected override void OnLoad(GameCustomContainer loaded)
		{
			// The name index is cleared before the base load, so a reload drops names that the new
			// data lacks.
			byName.Clear();
			base.OnLoad(loaded);
			foreach (GameCustomData data in Items.Values)
			{
				if (!string.IsNullOrEmpty(data.name))
				{
					// When two rows share a name, the later one in Items order wins. Rows without
					// a name can be reached only by id.
					byName[data.name] = data;
				}
			}
		}

		public GameCustomData FindOne(string name)
		{
			GameCustomData data;
			// A null name throws from the dictionary rather than returning null.
			byName.TryGetValue(name, out data);
			return data;
		}

		private int GetInt(string name)
		{
			GameCustomData data = FindOne(name);
			return data != null ? data.GetInt() : 0;
		}

		private bool GetBool(string name)
		{
			GameCustomData data = FindOne(name);
			return data != null && data.GetBool();
		}

		private TimeSpan GetSeconds(string name)
		{
			GameCustomData data = FindOne(name);
			return data != null ? data.GetSeconds() : TimeSpan.Zero;
		}

		public string GetStringValue(string name)
		{
			GameCustomData data = FindOne(name);
			return data != null ? data.GetString() : null;
		}

		public bool IsIgnoringIngameError()
		{
			return GetBool("IGNORE_INGAME_ERROR");
		}

		// Stamina charges stop at the maximum.
		public bool GetApChargeMaxLimit()
		{
			return GetBool("AP_CHARGE_MAX_LIMIT");
		}

		public TimeSpan GetApChargeTerm()
		{
			return GetSeconds("AP_CHARGE_TERM");
		}

		// The time of day (UTC) at which daily data resets.
		public TimeSpan GetDataResetTerm()
		{
			return GetSeconds("DATA_RESET_TERM");
		}

		public TimeSpan GetResetUserTermStandard()
		{
			return GetSeconds("RESET_USER_TERM_STANDARD");
		}

		public TimeSpan GetFriendInviteTerm()
		{
			return GetSeconds("FRIEND_INVITE_TERM");
		}

		// Seconds from now to the next daily reset.
		public long GetNextDailyReward(DateTime now)
		{
			// Example: with a reset term of 4 hours and now at 10:00, next starts at today 04:00,
			// which is not after now, so it moves to tomorrow 04:00 and 64800 is returned. At
			// exactly the reset moment the result is a full day, not 0.
			DateTime next = now.Date + GetDataResetTerm();
			while (next <= now)
			{
				next = next.AddDays(1);
			}
			return (long)(next - now).TotalSeconds;
		}

		// A moment inside the quiet hours [MIDNIGHT_START_HOUR, MIDNIGHT_END_HOUR) of its own clock.
		public bool isMidnightTime(DateTime time)
		{
			GameCustomData start = FindOne("MIDNIGHT_START_HOUR");
			GameCustomData end = FindOne("MIDNIGHT_END_HOUR");
			if (start == null || end == null)
			{
				return false;
			}
			int from = start.GetInt();
			int to = end.GetInt();
			int hour = time.Hour;
			// Equal bounds fall here and match no hour. When from is greater than to, the window
			// wraps past midnight: 22 to 6 matches 23 and 3 but not 12.
			if (from <= to)
			{
				return hour >= from && hour < to;
			}
			return hour >= from || hour < to;
		}

		private bool GetPeriod(DateTime now, eScheduleType type, out int index, out DateTime end)
		{
			index = 0;
			end = DateTime.MinValue;
			GameCustomData data = FindOne("SCHEDULE_" + type);
			if (data == null)
			{
				return false;
			}
			string[] parts = data.GetParts();
			DateTime start;
			double period;
			// The row needs at least two parts, a start that parses (read as UTC), and a period
			// that parses and is above zero; otherwise there is no schedule.
			if (parts.Length < 2
				|| !DateTime.TryParse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out start)
				|| !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out period)
				|| period <= 0)
			{
				return false;
			}
			// DateTime comparison uses ticks and ignores Kind, so now is treated as UTC to line up
			// with start.
			if (now < start)
			{
				return false;
			}
			// Example: with period 86400 and now 1.5 days after start, passed is 1, so index is 2
			// and end is start plus 2 days.
			long passed = (long)Math.Floor((now - start).TotalSeconds / period);
			index = (int)passed + 1;
			end = start.AddSeconds((passed + 1) * period);
			return true;
		}

		// The number of the period of the schedule that holds now.
		public bool GetSchedule(DateTime now, eScheduleType type, out int scheduleId)
		{
			DateTime end;
			return GetPeriod(now, type, out scheduleId, out end);
		}

		// Seconds left in the period of the schedule that holds now.
		public bool GetScheduleRemainTime(DateTime now, eScheduleType type, out long remainSeconds)
		{
			int index;
			DateTime end;
			remainSeconds = 0;
			if (!GetPeriod(now, type, out index, out end))
			{
				return false;
			}
			// Rounded up, so 0.2 seconds left reports 1 and a running period never reports 0.
			remainSeconds = (long)Math.Ceiling((end - now).TotalSeconds);
			return true;
		}

		public string GetGachaIdxTable()
		{
			// Missing setting gives an empty string rather than null.
			return GetStringValue("GACHA_IDX_TABLE") ?? string.Empty;
		}

		public int GetClanMemberMaxCount()
		{
			return GetInt("CLAN_MEMBER_MAX_COUNT");
		}

		public int GetClanCreateCost()
		{
			return GetInt("CLAN_CREATE_COST");
		}

		// The currency of a price: "C" cash, "G" gold.
		public string GetClanCreateCostCashTypeString()
		{
			// Missing type defaults to gold; GetClanCreateCostCashType treats only an exact "C" as
			// cash.
			return GetStringValue("CLAN_CREATE_COST_TYPE") ?? "G";
		}

		public bool GetClanCreateCostCashType()
		{
			return GetClanCreateCostCashTypeString() == "C";
		}

		public int GetClanChangeNameCost()
		{
			return GetInt("CLAN_CHANGE_NAME_COST");
		}

		public string GetClanChangeNameCostCashTypeString()
		{
			return GetStringValue("CLAN_CHANGE_NAME_COST_TYPE") ?? "G";
		}

		public int GetClanChangeMarkCost()
		{
			return GetInt("CLAN_CHANGE_MARK_COST");
		}

		public int GetClanWarMaxAttackCount()
		{
			return GetInt("CLAN_WAR_MAX_ATTACK_COUNT");
		}

		public int GetClanWarChainBonusValue()
		{
			return GetInt("CLAN_WAR_CHAIN_BONUS");
		}

		public int GetTodayInviteLimit()
		{
			return GetInt("TODAY_INVITE_LIMIT");
		}

		public int GetFriendPointGachaAvailableCount()
		{
			return GetInt("FRIEND_POINT_GACHA_AVAILABLE_COUNT");
		}

		public int GetFriendPointGachaId()
		{
			return GetInt("FRIEND_POINT_GACHA_ID");
		}

		public int GetFriendPointReward()
		{
			return GetInt("FRIEND_POINT_REWARD");
		}

		public int GetFriendPointRewardWithMail()
		{
			return GetInt("FRIEND_POINT_REWARD_WITH_MAIL");
		}

		// RESET_FRIEND_POINT_REWARD = "<reward type>,<id>,<value>".
		private string GetResetFriendPointRewardPart(int index)
		{
			GameCustomData data = FindOne("RESET_FRIEND_POINT_REWARD");
			if (data == null)
			{
				return null;
			}
			string[] parts = data.GetParts();
			// A missing part gives null, which int.TryParse rejects, so the id and value getters
			// return 0.
			return index < parts.Length ? parts[index] : null;
		}

		public string GetResetFriendPointRewardType()
		{
			return GetResetFriendPointRewardPart(0);
		}

		public int GetResetFriendPointRewardId()
		{
			int id;
			return int.TryParse(GetResetFriendPointRewardPart(1), out id) ? id : 0;
		}

		public int GetResetFriendPointRewardValue()
		{
			int value;
			return int.TryParse(GetResetFriendPointRewardPart(2), out value) ? value : 0;
		}

		public int GetRankerMatchPointUseMax()
		{
			return GetInt("RANKER_MATCH_POINT_USE_MAX");
		}

		public int GetRankerMatchChargeProductID()
		{
			return GetInt("RANKER_MATCH_CHARGE_PRODUCT_ID");
		}

		public string GetAndroidReviewUrl()
		{
			return GetStringValue("ANDROID_REVIEW_URL");
		}

		public string GetGoldShopInfoUrl()
		{
			return GetStringValue("GOLD_SHOP_INFO_URL");
		}

		public string GetDiamondShopInfoUrl()
		{
			return GetStringValue("DIAMOND_SHOP_INFO_URL");
		}

		public string GetConsumeShopInfoUrl()
		{
			return GetStringValue("CONSUME_SHOP_INFO_URL");
		}

		public string GetGloveShopInfoUrl()
		{
			return GetStringValue("GLOVE_SHOP_INFO_URL");
		}

		public string GetCostumeShopInfoUrl()
		{
			return GetStringValue("COSTUME_SHOP_INFO_URL");
		}
	}
}
