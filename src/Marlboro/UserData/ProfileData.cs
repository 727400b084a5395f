/*
 * Holds the player's profile as the server's JSON fills it, each field bound to its JSON name. The
 * five times are kept as raw tick counts in private longs and read or written through internal
 * DateTime properties, so the JSON side stays a plain number.
 */
using System;
using MaldivesUnity.LitJson;

namespace Marlboro.UserData
{
	// The player's profile (USER_DATA): who it is, its level and currencies, its stamina, its protections
	// and counters. The server sends times as ticks.
	public class ProfileData
	{
		[JsonAttrib(Name = "MEMBER_IDX")] public long MemberIdx;
		[JsonAttrib(Name = "USER_NAME")] public string UserName;
		[JsonAttrib(Name = "USER_INTRO_MSG")] public string IntroMessage;
		[JsonAttrib(Name = "PROFILE_IMG_URL")] public string ProfileImageUrl;
		[JsonAttrib(Name = "VISIBLE_YN")] public bool IsVisibleProfileImg;
		[JsonAttrib(Name = "COUNTRY")] public string Country;
		[JsonAttrib(Name = "NATION_ID")] public string NationID;
		[JsonAttrib(Name = "TIMEZONE")] public short TimeZone;
		/// <summary>
		/// A text flag, unlike the bool VISIBLE_YN; it starts as "Y".
		/// </summary>
		[JsonAttrib(Name = "GAME_FRIEND_GIFT_ALLOW")] public string isAllowedGift = "Y";
		[JsonAttrib(Name = "IS_REVIEW")] public bool IsReview;

		[JsonAttrib(Name = "LEVEL")] public short Level;
		[JsonAttrib(Name = "LEVEL_EXP")] public long LevelExp;
		[JsonAttrib(Name = "GOLD")] public long Gold;
		[JsonAttrib(Name = "CASH")] public int Cash;
		[JsonAttrib(Name = "BONUS_CASH")] public int BonusCash;
		[JsonAttrib(Name = "SPIRIT_GOLD")] public long SpiritGold;
		[JsonAttrib(Name = "TOTAL_PRICE_KRW")] public long TotalPriceKRW;
		[JsonAttrib(Name = "AP")] public long AP;
		[JsonAttrib(Name = "FRIEND_POINT")] public int FriendPoint;
		[JsonAttrib(Name = "FRIEND_POINT_GACHA_COUNT")] public int FriendPointGachCount;
		[JsonAttrib(Name = "FRIEND_INVITE_COUNT")] public int FriendInviteCount;

		[JsonAttrib(Name = "WINNING_STREAK_COUNT")] public short WinningStreakCount;
		[JsonAttrib(Name = "WINNING_BONUS_COUNT")] public byte WinningBonusCount;
		[JsonAttrib(Name = "BREAK_TIME_HP_RECOVERY_COUNT")] public short BreakTimeHpRecoveryCount;
		[JsonAttrib(Name = "BREAK_TIME_RAGE_COUNT")] public short BreakTimeRageCount;
		[JsonAttrib(Name = "GLOVE_EQUIP_COST")] public byte GloveEquipCost;
		[JsonAttrib(Name = "ALL_STAT_LEVEL")] public short AllStatLevel;
		[JsonAttrib(Name = "LAST_DIVISION_WEEK_IDX")] public short LastDivisionWeekIdx;
		[JsonAttrib(Name = "RANKER_MATCH_POINT")] public short RankerMatchPoint;
		[JsonAttrib(Name = "RANKER_MATCH_USE_COUNT")] public short RankerMatchUseCount;
		[JsonAttrib(Name = "INVENTORY_MAX_COUNT")] public int InventoryMaxCount;
		[JsonAttrib(Name = "CRACKER_REPORT_COUNT")] public byte CrackerReportCount;
		[JsonAttrib(Name = "CLAN_IDX")] public long ClanIdx;
		[JsonAttrib(Name = "EQUIP_COSTUME_SET_ID")] public int EquipCostumeSetId;

		/// <summary>
		/// Raw ticks as the server sends them; only the DateTime properties below turn them into
		/// times.
		/// </summary>
		[JsonAttrib(Name = "LAST_AP_CHARGE_TIME")] private long lastApChargeTicks;
		[JsonAttrib(Name = "GOLD_PROTECT_EXPIRE_TIME")] private long goldProtectExpireTicks;
		[JsonAttrib(Name = "EXPIRE_SUPER_PROTECT")] private long expireSuperProtectTicks;
		[JsonAttrib(Name = "EXPIRE_RANKER_MATCH_PROTECT")] private long expireRankerMatchProtectTicks;
		[JsonAttrib(Name = "NEXT_EXTRA_INCOME_TIME")] private long nextExtraIncomeTicks;

		internal DateTime LastApChargeTime
		{
			// new DateTime(ticks) has Kind Unspecified, and 0 ticks reads as DateTime.MinValue, so
			// a time never sent reads as the earliest date.
			get { return new DateTime(lastApChargeTicks); }
			// Only Ticks is stored, so the Kind of the value set is dropped.
			set { lastApChargeTicks = value.Ticks; }
		}

		/// <summary>
		/// Same round trip through ticks; a protection never sent reads as DateTime.MinValue,
		/// earlier than any real time.
		/// </summary>
		internal DateTime GoldProtectExpireTime
		{
			get { return new DateTime(goldProtectExpireTicks); }
			set { goldProtectExpireTicks = value.Ticks; }
		}

		/// <summary>
		/// Same tick round trip as the other times.
		/// </summary>
		internal DateTime ExpireSuperProtect
		{
			get { return new DateTime(expireSuperProtectTicks); }
			set { expireSuperProtectTicks = value.Ticks; }
		}

		/// <summary>
		/// Same tick round trip as the other times.
		/// </summary>
		internal DateTime ExpireRankerMatchProtect
		{
			get { return new DateTime(expireRankerMatchProtectTicks); }
			set { expireRankerMatchProtectTicks = value.Ticks; }
		}

		/// <summary>
		/// Same tick round trip; set it back to a later time through this setter, which stores
		/// value.Ticks.
		/// </summary>
		internal DateTime NextExtraIncomeTime
		{
			get { return new DateTime(nextExtraIncomeTicks); }
			set { nextExtraIncomeTicks = value.Ticks; }
		}
	}
}
