/*
 * The clan requests (ClanManager's, and the mail popup's clean-up of join requests).
 *
 * Endpoints "Clan/<action>" (the clan war fights "ClanWar/<action>"); every request carries the clan's
 * CLAN_IDX where the action names a clan. Answers (each key optional unless the action can't do without):
 *   CLAN_INFO (ClanInfo), CLAN_LIST ([ClanInfo]), CLAN_MEMBER_LIST ([ClanMemberInfo]), CLAN_MEMBER_INFO,
 *   CLAN_REWARD_INFO (ClanRewardInfo), CLAN_RANK_INFO (ClanRankInfo), JOIN_LIST ([ClanJoinHistoryInfo]),
 *   CHAT_LIST ([ClanChatInfo]), CLAN_EXP_INFO (ClanExpChangeInfo), REWARD_INFO (RewardItem),
 *   REWARD_LIST ([GameItemReward], applied here), PLAY_LOG_LIST ([PlayLog]), CLAN_SKILL_LIST ([ClanSkillItem]),
 *   CLAN_SKILL (ClanSkillItem), CLAN_SKILL_SLOT (ClanSkillSlotItem), and the player's changed wealth and
 *   profile (PCDataManager.RefreshProfile reads them from the answer).
 */
using System;
using System.Collections.Generic;

using Marlboro.Clan;
using Marlboro.GameItem;
using Marlboro.MatchRound;
using Marlboro.Rewards;
using Marlboro.UserData;
using MaldivesUnity.LitJson;

namespace MaldivesUnity
{
	/// <summary>
	/// Every public method builds a packet, sends it through Send and reads the answer only when
	/// result.isSuccess. The callback runs on failure too, with the result plus null, 0, false or a
	/// chosen default for the other values. Callbacks may be null. The helpers at the end build the
	/// shared packets and read keys leniently: a missing or null key gives null for objects and
	/// lists and 0 for ints, so on success a caller can still get null where a key was left out.
	/// </summary>
	public static class ClanService
	{
		/// <summary>
		/// The answer of requests whose reply content is never read: the caller learns only success
		/// or failure.
		/// </summary>
		public delegate void OnResult(MaldivesResult result);
		public delegate void OnClanRecommendList(MaldivesResult result, List<ClanInfo> clanList);
		public delegate void OnGetClanJoinReqList(MaldivesResult result, List<ClanJoinHistoryInfo> joinReqList);
		/// <summary>
		/// resultCode is the answer's RESULT; the clan values come only with an immediate join, and
		/// each one is null when its key is absent.
		/// </summary>
		public delegate void OnJoinClanMember(MaldivesResult result, int resultCode, List<PlayLog> playLogList, ClanInfo clanInfo, List<ClanMemberInfo> memberList, ClanRewardInfo rewardInfo, ClanRankInfo seasonRankInfo);
		public delegate void OnJoinCancelClanMember(MaldivesResult result, int resultCode, long clanIdx);
		/// <summary>
		/// Shared by ExpelClanMember and ChangeClanMaster through SendMembers: the clan and its
		/// member list after the call, the list being empty rather than null on a success.
		/// </summary>
		public delegate void OnExpelClanMember(MaldivesResult result, ClanInfo clanInfo, List<ClanMemberInfo> memberList);
		public delegate void OnLeaveClanMember(MaldivesResult result);
		public delegate void OnChangeClanMemberPosition(MaldivesResult result, ClanMemberInfo memberInfo);
		public delegate void OnChangeClanOption(MaldivesResult result, ClanInfo clanInfo);
		public delegate void OnAttendClanStamp(MaldivesResult result, int stampCount, RewardItem rewardInfo, ClanExpChangeInfo expInfo);
		public delegate void OnRecvRewardClanStamp(MaldivesResult result, List<GameItemReward> rewardList);
		public delegate void OnSendSpiritGold(MaldivesResult result, RewardItem reward, List<PlayLog> playLogList);
		public delegate void OnAllSendSpiritGold(MaldivesResult result, RewardItem reward, List<long> sentMemberIdxList, List<PlayLog> playLogList);
		/// <summary>
		/// nextRewardTime stays DateTime.MinValue when the answer has no NEXT_REWARD_TIME or on
		/// failure.
		/// </summary>
		public delegate void OnBlackGoldIncomeReward(MaldivesResult result, ClanInfo clanInfo, RewardItem currentReward, DateTime nextRewardTime, ClanExpChangeInfo expInfo, List<PlayLog> playLogList);
		/// <summary>
		/// prevWeekIdx is -1 when there is no PREV_WEEK_IDX; isRecvReward is false unless the
		/// answer holds a true value.
		/// </summary>
		public delegate void OnRequestClanPrevReward(MaldivesResult result, bool isRecvReward, ClanDivisionInfo divisionInfo, ClanDivisionInfo prevDivisionInfo, int prevWeekIdx, List<ClanRankingItem> rankingList, List<ClanWinPointRankingItem> pointRankingList, List<ClanLeagueAwardData> awardList, List<RewardItem> rewardList);
		/// <summary>
		/// divisionTopRankingList maps a division number, parsed from the text keys of
		/// DIVISION_TOP_RANKING_LIST, to that division's top clans.
		/// </summary>
		public delegate void OnGetClanLeagueRanking(MaldivesResult result, List<ClanRankingItem> rankingList, List<ClanTopRankingItem> topRankingList, List<ClanWarLogInfo> warLogList, List<ClanWinPointRankingItem> pointRankingList, Dictionary<int, List<ClanTopRankingItem>> divisionTopRankingList);
		public delegate void OnRequestMatchingClan(MaldivesResult result, long shareCashResult);
		public delegate void OnGetMyClanInfo(MaldivesResult result, ClanInfo clanInfo, List<ClanMemberInfo> memberList, ClanRewardInfo rewardInfo, ClanRankInfo seasonRankInfo);
		public delegate void OnRefreshClanInfoResult(MaldivesResult result, ClanInfo clanInfo, ClanWarInfo matchingInfo, List<ClanSkillItem> clanSkillList, int attendMemberCount);
		public delegate void OnGetClanProfileInfo(MaldivesResult result, ClanProfileInfo profileInfo);
		/// <summary>
		/// stageList1/stageList2 and inventory1/inventory2 are the answer's keys with the _1 and _2
		/// suffixes, handed on in that pairing.
		/// </summary>
		public delegate void OnGetClanWarInfo(MaldivesResult result, bool isWarEnd, ClanWarInfo warInfo, List<ClanWarStageInfo> stageList1, List<ClanWarStageInfo> stageList2, ClanWarDefenceInfo defenceInfo, List<long> attackTargetList, ClanInventory inventory1, ClanInventory inventory2, List<ClanWarBattleLogInfo> battleLogList);
		public delegate void OnGetClanWarTargetUserInfo(MaldivesResult result, ClanMatchUserProfile profile);
		public delegate void OnRequestGameStart(MaldivesResult result, long matchIdx, RewardItem rewardInfo, ClanExpChangeInfo expInfo, List<PlayLog> enemyLogList);
		public delegate void OnRequestGameResult(MaldivesResult result, MatchResult matchResult, ClanWarStageInfo stageInfo, int acquireWinPoint, ClanWarBattleLogInfo battleLogInfo, List<PlayLog> playLogList);
		public delegate void OnGetClanWarStageList(MaldivesResult result, List<ClanWarStageInfo> stageList);
		public delegate void OnGetClanInventory(MaldivesResult result, ClanInventory inventory);
		public delegate void OnCreateClan(MaldivesResult result, List<PlayLog> playLogList, ClanInfo clanInfo, List<ClanMemberInfo> memberList);
		public delegate void OnUpdateClanName(MaldivesResult result, ClanInfo clanInfo);
		public delegate void OnAcceptClanMember(MaldivesResult result, List<PlayLog> playLogList, ClanInfo clanInfo, List<ClanMemberInfo> memberList);
		public delegate void OnClanDailyReward(MaldivesResult result, List<GameItemReward> rewardList);
		public delegate void OnDonateResult(MaldivesResult result, int donatePoint, ClanInfo clanInfo);
		public delegate void OnSearchClan(MaldivesResult result, ClanInfo clanInfo);
		public delegate void OnClanLeaderBoard(MaldivesResult result, List<ClanInfo> clanList);
		public delegate void OnClanChatList(MaldivesResult result, List<ClanChatInfo> chatList);
		public delegate void OnClanSkillSlotOpenResult(MaldivesResult result, long spiritGold, ClanSkillSlotItem slotInfo);
		public delegate void OnUpdateClanSkillSlotResult(MaldivesResult result, ClanSkillSlotItem slotInfo);
		public delegate void OnPurchaseClanSkillResult(MaldivesResult result, string remainMoneyType, long remainMoneyAmount, ClanSkillItem clanSkillItem);
		public delegate void OnUpgradeClanSkillResult(MaldivesResult result, string remainMoneyType, long remainMoneyAmount, ClanSkillItem clanSkillItem);

		//--------------------------------------------------------------
		// Joining
		//--------------------------------------------------------------
		public static void GetClanRecommendList(OnClanRecommendList callback)
		{
			// The packet carries no fields: the server knows the player from the session.
			// CLAN_LIST is left null when absent, not replaced by an empty list, unlike the leader
			// boards.
			ClanService.Send("Clan/RequestClanRecommendList", new JsonData(), (MaldivesResult result, JsonData ack) =>
			{
				List<ClanInfo> list = result.isSuccess ? ClanService.ReadList<ClanInfo>(ack, "CLAN_LIST") : null;
				if (callback != null) callback(result, list);
			});
		}

		/// <summary>
		/// The requests to join that the player sent.
		/// </summary>
		public static void GetClanJoinReqList(OnGetClanJoinReqList callback)
		{
			ClanService.Send("Clan/RequestClanJoinReqList", new JsonData(), (MaldivesResult result, JsonData ack) =>
			{
				// Same shape as GetClanJoinRecvList below: both read JOIN_LIST and leave it null
				// when the key is absent.
				List<ClanJoinHistoryInfo> list = result.isSuccess ? ClanService.ReadList<ClanJoinHistoryInfo>(ack, "JOIN_LIST") : null;
				if (callback != null) callback(result, list);
			});
		}

		/// <summary>
		/// The requests to join that the player's clan received.
		/// </summary>
		public static void GetClanJoinRecvList(OnGetClanJoinReqList callback)
		{
			// Same delegate as GetClanJoinReqList; only the endpoint differs, so a caller knows
			// received from sent requests by the method it called.
			ClanService.Send("Clan/RequestClanJoinRecvList", new JsonData(), (MaldivesResult result, JsonData ack) =>
			{
				List<ClanJoinHistoryInfo> list = result.isSuccess ? ClanService.ReadList<ClanJoinHistoryInfo>(ack, "JOIN_LIST") : null;
				if (callback != null) callback(result, list);
			});
		}

		/// <summary>
		/// Asks to join a clan. RESULT 1: joined at once (the clan takes anyone), and the clan comes with the
		/// answer; 0: the request waits for the master.
		/// </summary>
		public static void JoinClanMember(long clanIdx, OnJoinClanMember callback)
		{
			JsonData packet = new JsonData();
			packet["CLAN_IDX"] = clanIdx;
			ClanService.Send("Clan/RequestJoinClan", packet, (MaldivesResult result, JsonData ack) =>
			{
				int resultCode = 0;
				List<PlayLog> logs = null;
				ClanInfo info = null;
				List<ClanMemberInfo> members = null;
				ClanRewardInfo rewardInfo = null;
				ClanRankInfo rankInfo = null;
				if (result.isSuccess)
				{
					// ReadInt gives 0 when RESULT is missing, which is the same as the waiting
					// case.
					resultCode = ClanService.ReadInt(ack, "RESULT");
					logs = ClanService.ReadList<PlayLog>(ack, "PLAY_LOG_LIST");
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					members = ClanService.ReadList<ClanMemberInfo>(ack, "CLAN_MEMBER_LIST");
					rewardInfo = ClanService.Read<ClanRewardInfo>(ack, "CLAN_REWARD_INFO");
					rankInfo = ClanService.Read<ClanRankInfo>(ack, "CLAN_RANK_INFO");
					// Runs after the clan values are read and before the callback, so the callback
					// already sees the player's refreshed wealth and profile (when PCDataManager
					// is available).
					ClanService.RefreshProfile(ack);
				}
				// On failure every value keeps its default: code 0 and the rest null.
				if (callback != null) callback(result, resultCode, logs, info, members, rewardInfo, rankInfo);
			});
		}

		public static void JoinCancelClanMember(long clanIdx, long masterMemberIdx, OnJoinCancelClanMember callback)
		{
			JsonData packet = new JsonData();
			packet["CLAN_IDX"] = clanIdx;
			// The request names the clan's master as well as the clan.
			packet["MASTER_MEMBER_IDX"] = masterMemberIdx;
			ClanService.Send("Clan/RequestJoinCancel", packet, (MaldivesResult result, JsonData ack) =>
			{
				int resultCode = result.isSuccess ? ClanService.ReadInt(ack, "RESULT") : 0;
				// The clan index the server echoes when it sends one, else the one passed in, so
				// the callback has an index on failure too; the cast expects a numeric CLAN_IDX.
				long canceledClanIdx = (result.isSuccess && ack.ContainsKey("CLAN_IDX")) ? (long)ack["CLAN_IDX"] : clanIdx;
				if (callback != null) callback(result, resultCode, canceledClanIdx);
			});
		}

		public static void SearchClan(string clanName, OnSearchClan callback)
		{
			JsonData packet = new JsonData();
			packet["CLAN_NAME"] = clanName;
			ClanService.Send("Clan/RequestSearchClan", packet, (MaldivesResult result, JsonData ack) =>
			{
				// On success this is null when the answer has no CLAN_INFO, so only result tells a
				// failed request apart from an empty answer.
				ClanInfo info = result.isSuccess ? ClanService.Read<ClanInfo>(ack, "CLAN_INFO") : null;
				if (callback != null) callback(result, info);
			});
		}

		public static void CreateClan(bool isCash, string clanName, string symbolMarkId, string notice, bool isAutoJoin, OnCreateClan callback)
		{
			JsonData packet = new JsonData();
			packet["PRICE_IS_CASH"] = isCash;
			packet["CLAN_NAME"] = clanName;
			packet["SYMBOL_MARK_ID"] = symbolMarkId;
			packet["NOTICE"] = notice;
			packet["AUTO_JOIN"] = isAutoJoin;
			// All five settings go in one packet; the player's data is refreshed from the answer
			// only on success, after the clan and its members are read.
			ClanService.Send("Clan/RequestCreateClan", packet, (MaldivesResult result, JsonData ack) =>
			{
				List<PlayLog> logs = null;
				ClanInfo info = null;
				List<ClanMemberInfo> members = null;
				if (result.isSuccess)
				{
					logs = ClanService.ReadList<PlayLog>(ack, "PLAY_LOG_LIST");
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					members = ClanService.ReadList<ClanMemberInfo>(ack, "CLAN_MEMBER_LIST");
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, logs, info, members);
			});
		}

		//--------------------------------------------------------------
		// The player's clan
		//--------------------------------------------------------------
		public static void GetMyClanInfo(long clanIdx, OnGetMyClanInfo callback)
		{
			// ClanPacket carries only CLAN_IDX. On success the member list is never null (empty
			// when absent), while the reward and rank info stay null when their keys are missing.
			ClanService.Send("Clan/RequestMyClanInfo", ClanService.ClanPacket(clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				ClanInfo info = null;
				List<ClanMemberInfo> members = null;
				ClanRewardInfo rewardInfo = null;
				ClanRankInfo rankInfo = null;
				if (result.isSuccess)
				{
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					members = ClanService.ReadList<ClanMemberInfo>(ack, "CLAN_MEMBER_LIST") ?? new List<ClanMemberInfo>();
					rewardInfo = ClanService.Read<ClanRewardInfo>(ack, "CLAN_REWARD_INFO");
					rankInfo = ClanService.Read<ClanRankInfo>(ack, "CLAN_RANK_INFO");
				}
				if (callback != null) callback(result, info, members, rewardInfo, rankInfo);
			});
		}

		public static void RequestRefreshClanInfo(long clanIdx, OnRefreshClanInfoResult callback)
		{
			ClanService.Send("Clan/RequestRefreshClanInfo", ClanService.ClanPacket(clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				ClanInfo info = null;
				ClanWarInfo warInfo = null;
				List<ClanSkillItem> skills = null;
				int attendCount = 0;
				if (result.isSuccess)
				{
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					// CLAN_WAR_INFO is passed on as matchingInfo; null when absent.
					warInfo = ClanService.Read<ClanWarInfo>(ack, "CLAN_WAR_INFO");
					// Empty rather than null on success, as the same list goes both to
					// ClanManager.SetMyClanSkill and to the callback, and the manager is updated
					// before the callback runs.
					skills = ClanService.ReadList<ClanSkillItem>(ack, "CLAN_SKILL_LIST") ?? new List<ClanSkillItem>();
					// 0 when ATTEND_MEMBER_COUNT is missing.
					attendCount = ClanService.ReadInt(ack, "ATTEND_MEMBER_COUNT");
					// The member's own clan skill slots come with the clan's skills.
					MonoSingleton<ClanManager>.instance.SetMyClanSkill(skills, ClanService.Read<ClanSkillSlotItem>(ack, "CLAN_SKILL_SLOT"));
				}
				if (callback != null) callback(result, info, warInfo, skills, attendCount);
			});
		}

		public static void GetClanProfileInfo(long clanIdx, OnGetClanProfileInfo callback)
		{
			ClanService.Send("Clan/RequestClanProfile", ClanService.ClanPacket(clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				ClanProfileInfo profile = null;
				// On success a profile object is made in every case, even without CLAN_INFO (then
				// its ClanInfo is null); only a failure gives the callback null.
				if (result.isSuccess)
				{
					profile = new ClanProfileInfo();
					profile.ClanInfo = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					profile.MemberList = ClanService.ReadList<ClanMemberInfo>(ack, "CLAN_MEMBER_LIST") ?? new List<ClanMemberInfo>();
				}
				if (callback != null) callback(result, profile);
			});
		}

		public static void LeaveClanMember(long clanIdx, OnLeaveClanMember callback)
		{
			// The answer's content is not read; the callback gets the result alone.
			ClanService.Send("Clan/RequestLeaveClan", ClanService.ClanPacket(clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				if (callback != null) callback(result);
			});
		}

		public static void UpdateClanNotice(long clanIdx, string notice, OnResult callback)
		{
			// ClanPacket gives a fresh packet per call, so adding NOTICE here changes no other
			// request.
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["NOTICE"] = notice;
			ClanService.Send("Clan/RequestUpdateClanNotice", packet, (MaldivesResult result, JsonData ack) =>
			{
				if (callback != null) callback(result);
			});
		}

		/// <summary>
		/// Renames the clan (the rename's price is taken from the player).
		/// </summary>
		public static void UpdateClanName(long clanIdx, string clanName, OnUpdateClanName callback)
		{
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["CLAN_NAME"] = clanName;
			ClanService.Send("Clan/RequestUpdateClanName", packet, (MaldivesResult result, JsonData ack) =>
			{
				ClanInfo info = null;
				if (result.isSuccess)
				{
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					// The player's data is refreshed from this answer, unlike ChangeClanOption,
					// which reads only the clan.
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, info);
			});
		}

		public static void ChangeClanMark(long clanIdx, string symbolMarkId, OnChangeClanOption callback)
		{
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["SYMBOL_MARK_ID"] = symbolMarkId;
			ClanService.Send("Clan/RequestChangeClanMark", packet, (MaldivesResult result, JsonData ack) =>
			{
				ClanInfo info = null;
				if (result.isSuccess)
				{
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					// Refreshes the player's data as the rename does.
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, info);
			});
		}

		public static void ChangeClanOption(long clanIdx, bool isAutoJoin, bool isShowClanRecommend, bool isShowClanSearch, int joinCondition, OnChangeClanOption callback)
		{
			// The four settings travel as AUTO_JOIN, SHOW_RECOMMEND, SHOW_SEARCH and
			// JOIN_CONDITION; the answer is read for CLAN_INFO only, with no profile refresh.
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["AUTO_JOIN"] = isAutoJoin;
			packet["SHOW_RECOMMEND"] = isShowClanRecommend;
			packet["SHOW_SEARCH"] = isShowClanSearch;
			packet["JOIN_CONDITION"] = joinCondition;
			ClanService.Send("Clan/RequestChangeClanOption", packet, (MaldivesResult result, JsonData ack) =>
			{
				ClanInfo info = result.isSuccess ? ClanService.Read<ClanInfo>(ack, "CLAN_INFO") : null;
				if (callback != null) callback(result, info);
			});
		}

		//--------------------------------------------------------------
		// Members (the master's)
		//--------------------------------------------------------------
		public static void AcceptClanMember(long clanIdx, long targetMemberIdx, OnAcceptClanMember callback)
		{
			// MemberPacket names both the clan and the accepted player.
			ClanService.Send("Clan/RequestAcceptClanMember", ClanService.MemberPacket(clanIdx, targetMemberIdx), (MaldivesResult result, JsonData ack) =>
			{
				List<PlayLog> logs = null;
				ClanInfo info = null;
				List<ClanMemberInfo> members = null;
				if (result.isSuccess)
				{
					logs = ClanService.ReadList<PlayLog>(ack, "PLAY_LOG_LIST");
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					// Left null when absent, unlike SendMembers, which puts an empty list in its
					// place; no profile refresh follows an accept.
					members = ClanService.ReadList<ClanMemberInfo>(ack, "CLAN_MEMBER_LIST");
				}
				if (callback != null) callback(result, logs, info, members);
			});
		}

		public static void RejectClanMember(long clanIdx, long targetMemberIdx, OnResult callback)
		{
			// Same packet as the accept; the answer is not read.
			ClanService.Send("Clan/RequestRejectClanMember", ClanService.MemberPacket(clanIdx, targetMemberIdx), (MaldivesResult result, JsonData ack) =>
			{
				if (callback != null) callback(result);
			});
		}

		/// <summary>
		/// Forgets the players' requests to join that the mailbox showed (the players' member indexes).
		/// </summary>
		public static void DeleteClanJoinRecvHistory(List<long> memberIdxList, OnResult callback)
		{
			JsonData list = new JsonData();
			// Typed as an array before any element is added, so an empty memberIdxList still sends
			// an empty TARGET_MEMBER_IDX_LIST; a null list throws in the foreach before anything
			// is sent.
			list.SetJsonType(JsonType.Array);
			foreach (long memberIdx in memberIdxList)
			{
				list.Add(memberIdx);
			}
			JsonData packet = new JsonData();
			// No CLAN_IDX here: the list of member indexes alone names the requests to forget.
			packet["TARGET_MEMBER_IDX_LIST"] = list;
			ClanService.Send("Clan/RequestDeleteClanJoinRecvHistory", packet, (MaldivesResult result, JsonData ack) =>
			{
				if (callback != null) callback(result);
			});
		}

		public static void ExpelClanMember(long clanIdx, long targetMemberIdx, OnExpelClanMember callback)
		{
			// The target member is expelled; the answer's clan and member list are read by
			// SendMembers.
			ClanService.SendMembers("Clan/RequestExpelClanMember", clanIdx, targetMemberIdx, callback);
		}

		/// <summary>
		/// Makes a member the clan's master (the player steps down).
		/// </summary>
		public static void ChangeClanMaster(long clanIdx, long targetMemberIdx, OnExpelClanMember callback)
		{
			// Same packet and answer as ExpelClanMember; only the endpoint differs.
			ClanService.SendMembers("Clan/RequestChangeClanMaster", clanIdx, targetMemberIdx, callback);
		}

		public static void ChangeClanMemberPosition(long clanIdx, long targetMemberIdx, short position, OnChangeClanMemberPosition callback)
		{
			JsonData packet = ClanService.MemberPacket(clanIdx, targetMemberIdx);
			// JsonData converts from int, long, double, bool and string but not from short, so the
			// position is widened first.
			packet["POSITION"] = (int)position;
			ClanService.Send("Clan/RequestChangeMemberPosition", packet, (MaldivesResult result, JsonData ack) =>
			{
				// CLAN_MEMBER_INFO, null when absent, goes to the callback as the member's record.
				ClanMemberInfo member = result.isSuccess ? ClanService.Read<ClanMemberInfo>(ack, "CLAN_MEMBER_INFO") : null;
				if (callback != null) callback(result, member);
			});
		}

		//--------------------------------------------------------------
		// Rewards, stamps, donations, spirit gold
		//--------------------------------------------------------------
		public static void RequestClanDailyReward(OnClanDailyReward callback)
		{
			// SendReward gives the rewards to the player and refreshes the profile before the
			// callback runs.
			ClanService.SendReward("Clan/RequestClanDailyReward", new JsonData(), callback);
		}

		/// <summary>
		/// The donation box of the last period (its level's package for the player's tier).
		/// </summary>
		public static void RequestClanBoxReward(OnClanDailyReward callback)
		{
			// Same path as the daily reward; no clan index is sent.
			ClanService.SendReward("Clan/RequestClanBoxReward", new JsonData(), callback);
		}

		/// <summary>
		/// Claims the season ranking's reward; it comes by mail.
		/// </summary>
		public static void RequestGetSeasonReward(OnResult callback)
		{
			ClanService.Send("Clan/RequestGetSeasonReward", new JsonData(), (MaldivesResult result, JsonData ack) =>
			{
				// The reward is claimed into the mailbox, so the mailbox's kept state is
				// invalidated when MaldivesMailPost is available; nothing is applied locally.
				if (result.isSuccess && MaldivesMailPost.Available)
				{
					MaldivesMailPost.Instance.Invalidate();
				}
				if (callback != null) callback(result);
			});
		}

		public static void AttendClanStamp(long clanIdx, OnAttendClanStamp callback)
		{
			ClanService.Send("Clan/RequestAttendClanStamp", ClanService.ClanPacket(clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				int stampCount = 0;
				RewardItem reward = null;
				ClanExpChangeInfo expInfo = null;
				if (result.isSuccess)
				{
					// 0 when STAMP_COUNT is missing.
					stampCount = ClanService.ReadInt(ack, "STAMP_COUNT");
					reward = ClanService.Read<RewardItem>(ack, "REWARD_INFO");
					expInfo = ClanService.Read<ClanExpChangeInfo>(ack, "CLAN_EXP_INFO");
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, stampCount, reward, expInfo);
			});
		}

		public static void RecvRewardClanStamp(long clanIdx, OnRecvRewardClanStamp callback)
		{
			// The lambda only forwards its arguments: OnRecvRewardClanStamp and OnClanDailyReward
			// share a signature but are different delegate types, so the callback can't be passed
			// on directly.
			ClanService.SendReward("Clan/RequestClanStampReward", ClanService.ClanPacket(clanIdx), (MaldivesResult result, List<GameItemReward> rewards) =>
			{
				if (callback != null) callback(result, rewards);
			});
		}

		/// <summary>
		/// Donates spare gloves to the clan; the answer gives the points they made and the clan after it.
		/// The gloves leave the player's inventory.
		/// </summary>
		public static void DonateItem(List<long> gearSnList, OnDonateResult callback)
		{
			JsonData list = new JsonData();
			// Sent as a JSON array of gear serial numbers; an empty list still sends an empty
			// array.
			list.SetJsonType(JsonType.Array);
			foreach (long sn in gearSnList)
			{
				list.Add(sn);
			}
			JsonData packet = new JsonData();
			packet["GEAR_SN_LIST"] = list;
			ClanService.Send("Clan/RequestDonateItem", packet, (MaldivesResult result, JsonData ack) =>
			{
				int donatePoint = 0;
				ClanInfo info = null;
				if (result.isSuccess)
				{
					// 0 when DONATE_POINT is missing.
					donatePoint = ClanService.ReadInt(ack, "DONATE_POINT");
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					ClanService.RefreshProfile(ack);
					// The donated gloves are removed locally by serial number only on success and
					// only when MaldivesInventory is available, before the callback, so the
					// callback already sees the inventory without them.
					if (MaldivesInventory.Available)
					{
						foreach (long sn in gearSnList)
						{
							MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, sn);
						}
					}
				}
				if (callback != null) callback(result, donatePoint, info);
			});
		}

		public static void SendSpiritGold(long clanIdx, long targetMemberIdx, OnSendSpiritGold callback)
		{
			// MemberPacket names the clan and the member the gold is sent to.
			ClanService.Send("Clan/RequestSendSpiritGold", ClanService.MemberPacket(clanIdx, targetMemberIdx), (MaldivesResult result, JsonData ack) =>
			{
				RewardItem reward = null;
				List<PlayLog> logs = null;
				if (result.isSuccess)
				{
					reward = ClanService.Read<RewardItem>(ack, "REWARD_INFO");
					logs = ClanService.ReadList<PlayLog>(ack, "PLAY_LOG_LIST");
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, reward, logs);
			});
		}

		public static void RequestAllSendSpiritGold(long clanIdx, OnAllSendSpiritGold callback)
		{
			ClanService.Send("Clan/RequestAllSendSpiritGold", ClanService.ClanPacket(clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				RewardItem reward = null;
				List<long> sent = null;
				List<PlayLog> logs = null;
				if (result.isSuccess)
				{
					reward = ClanService.Read<RewardItem>(ack, "REWARD_INFO");
					// The member indexes the gold went to, empty rather than null on success;
					// ReadList has no class constraint, so it can read a list of longs.
					sent = ClanService.ReadList<long>(ack, "TARGET_MEMBER_IDX_LIST") ?? new List<long>();
					logs = ClanService.ReadList<PlayLog>(ack, "PLAY_LOG_LIST");
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, reward, sent, logs);
			});
		}

		/// <summary>
		/// The daily black gold income of the clan.
		/// </summary>
		public static void RequestBlackGoldIncomeReward(OnBlackGoldIncomeReward callback)
		{
			// The packet carries no clan index.
			ClanService.Send("Clan/RequestBlackGoldIncomeReward", new JsonData(), (MaldivesResult result, JsonData ack) =>
			{
				ClanInfo info = null;
				RewardItem reward = null;
				DateTime next = DateTime.MinValue;
				ClanExpChangeInfo expInfo = null;
				List<PlayLog> logs = null;
				if (result.isSuccess)
				{
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					reward = ClanService.Read<RewardItem>(ack, "REWARD_INFO");
					// Read only when the key exists and holds a value; the subtree is turned to
					// JSON text and mapped to DateTime, else next stays at DateTime.MinValue.
					if (ack.ContainsKey("NEXT_REWARD_TIME") && ack["NEXT_REWARD_TIME"] != null)
					{
						next = JsonMapper.ToObject<DateTime>(ack["NEXT_REWARD_TIME"].ToJson());
					}
					expInfo = ClanService.Read<ClanExpChangeInfo>(ack, "CLAN_EXP_INFO");
					logs = ClanService.ReadList<PlayLog>(ack, "PLAY_LOG_LIST");
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, info, reward, next, expInfo, logs);
			});
		}

		//--------------------------------------------------------------
		// Rankings and the league
		//--------------------------------------------------------------
		public static void RequestClanLeaderBoard(int startRank, int rankCount, OnClanLeaderBoard callback)
		{
			// startRank and rankCount page the board; on success a missing CLAN_LIST gives an
			// empty list, and on failure the list is null.
			ClanService.SendLeaderBoard("Clan/RequestClanLeaderBoard", startRank, rankCount, callback);
		}

		public static void RequestClanSeasonLeaderBoard(int startRank, int rankCount, OnClanLeaderBoard callback)
		{
			// Same paging and answer as the all-time board; only the endpoint differs.
			ClanService.SendLeaderBoard("Clan/RequestClanSeasonLeaderBoard", startRank, rankCount, callback);
		}

		public static void RequestClanPrevReward(long clanIdx, OnRequestClanPrevReward callback)
		{
			ClanService.Send("Clan/RequestClanPrevReward", ClanService.ClanPacket(clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				bool received = false;
				ClanDivisionInfo division = null;
				ClanDivisionInfo prevDivision = null;
				// -1 marks no previous week; ReadInt alone would give 0 for a missing key, so the
				// key is checked first to tell 'none' from week 0.
				int prevWeekIdx = -1;
				List<ClanRankingItem> ranking = null;
				List<ClanWinPointRankingItem> pointRanking = null;
				List<ClanLeagueAwardData> awards = null;
				List<RewardItem> rewards = null;
				if (result.isSuccess)
				{
					// false unless IS_RECV_REWARD exists, is not null and holds true.
					received = ack.ContainsKey("IS_RECV_REWARD") && ack["IS_RECV_REWARD"] != null && (bool)ack["IS_RECV_REWARD"];
					division = ClanService.Read<ClanDivisionInfo>(ack, "DIVISION_INFO");
					prevDivision = ClanService.Read<ClanDivisionInfo>(ack, "PREV_DIVISION_INFO");
					prevWeekIdx = ack.ContainsKey("PREV_WEEK_IDX") ? ClanService.ReadInt(ack, "PREV_WEEK_IDX") : -1;
					ranking = ClanService.ReadList<ClanRankingItem>(ack, "RANKING_LIST");
					pointRanking = ClanService.ReadList<ClanWinPointRankingItem>(ack, "POINT_RANKING_LIST");
					awards = ClanService.ReadList<ClanLeagueAwardData>(ack, "AWARD_LIST");
					rewards = ClanService.ReadList<RewardItem>(ack, "REWARD_LIST");
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, received, division, prevDivision, prevWeekIdx, ranking, pointRanking, awards, rewards);
			});
		}

		public static void GetClanLeagueRanking(long clanIdx, int division, int divisionIdx, OnGetClanLeagueRanking callback)
		{
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["DIVISION"] = division;
			packet["DIVISION_IDX"] = divisionIdx;
			// DIVISION and DIVISION_IDX name which division's ranking to read, along with the
			// player's clan.
			ClanService.Send("Clan/RequestClanLeagueRanking", packet, (MaldivesResult result, JsonData ack) =>
			{
				List<ClanRankingItem> ranking = null;
				List<ClanTopRankingItem> topRanking = null;
				List<ClanWarLogInfo> warLogs = null;
				List<ClanWinPointRankingItem> pointRanking = null;
				Dictionary<int, List<ClanTopRankingItem>> divisionTop = null;
				if (result.isSuccess)
				{
					// Every list is made empty rather than null on success, so callers see null
					// only on failure.
					ranking = ClanService.ReadList<ClanRankingItem>(ack, "RANKING_LIST") ?? new List<ClanRankingItem>();
					topRanking = ClanService.ReadList<ClanTopRankingItem>(ack, "TOP_RANKING_LIST") ?? new List<ClanTopRankingItem>();
					warLogs = ClanService.ReadList<ClanWarLogInfo>(ack, "WAR_LOG_LIST") ?? new List<ClanWarLogInfo>();
					pointRanking = ClanService.ReadList<ClanWinPointRankingItem>(ack, "POINT_RANKING_LIST") ?? new List<ClanWinPointRankingItem>();
					// Made on every success, even when the answer has no division tops.
					divisionTop = new Dictionary<int, List<ClanTopRankingItem>>();
					if (ack.ContainsKey("DIVISION_TOP_RANKING_LIST") && ack["DIVISION_TOP_RANKING_LIST"] != null)
					{
						// { "<division>": [ClanTopRankingItem, ...], ... }
						JsonData byDivision = ack["DIVISION_TOP_RANKING_LIST"];
						// Each key is a division number as text, for example "3" fills
						// divisionTop[3]; int.Parse throws on a non-numeric key, and two keys
						// parsing to the same number keep the later list.
						foreach (string key in byDivision.Keys)
						{
							divisionTop[int.Parse(key)] = JsonMapper.ToObject<List<ClanTopRankingItem>>(byDivision[key].ToJson());
						}
					}
				}
				if (callback != null) callback(result, ranking, topRanking, warLogs, pointRanking, divisionTop);
			});
		}

		/// <summary>
		/// Enters the clan in the league's matching (the master); the answer gives the black gold the
		/// members shared for it.
		/// </summary>
		public static void RequestMatchingClan(long clanIdx, byte mode, OnRequestMatchingClan callback)
		{
			JsonData packet = ClanService.ClanPacket(clanIdx);
			// Widened to int because JsonData has no conversion from byte.
			packet["MODE"] = (int)mode;
			ClanService.Send("Clan/RequestMatchingClan", packet, (MaldivesResult result, JsonData ack) =>
			{
				// 0 on failure or without SHARE_CASH_RESULT; the cast to long expects a numeric
				// value.
				long shareCash = (result.isSuccess && ack.ContainsKey("SHARE_CASH_RESULT")) ? (long)ack["SHARE_CASH_RESULT"] : 0L;
				if (result.isSuccess)
				{
					// Refreshed only on success, after the shared black gold is read.
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, shareCash);
			});
		}

		//--------------------------------------------------------------
		// Chat
		//--------------------------------------------------------------
		public static void RequestGetClanChatList(long clanIdx, OnClanChatList callback)
		{
			ClanService.Send("Clan/RequestGetClanChatList", ClanService.ClanPacket(clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				// null on failure, empty when CHAT_LIST is absent.
				List<ClanChatInfo> chats = result.isSuccess ? (ClanService.ReadList<ClanChatInfo>(ack, "CHAT_LIST") ?? new List<ClanChatInfo>()) : null;
				if (callback != null) callback(result, chats);
			});
		}

		/// <summary>
		/// Sends a chat message; the answer is the chat with it.
		/// </summary>
		public static void RequestSendClanChat(long clanIdx, string message, OnClanChatList callback)
		{
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["MESSAGE"] = message;
			ClanService.Send("Clan/RequestSendClanChat", packet, (MaldivesResult result, JsonData ack) =>
			{
				// The answer has the same CHAT_LIST shape as RequestGetClanChatList, so a caller
				// can put this list in place of its own.
				List<ClanChatInfo> chats = result.isSuccess ? (ClanService.ReadList<ClanChatInfo>(ack, "CHAT_LIST") ?? new List<ClanChatInfo>()) : null;
				if (callback != null) callback(result, chats);
			});
		}

		//--------------------------------------------------------------
		// Clan war
		//--------------------------------------------------------------
		public static void GetClanWarInfo(long warIdx, long clanIdx, bool isRefresh, OnGetClanWarInfo callback)
		{
			// WarPacket carries both CLAN_IDX and WAR_IDX; IS_REFRESH is passed through unchanged.
			JsonData packet = ClanService.WarPacket(warIdx, clanIdx);
			packet["IS_REFRESH"] = isRefresh;
			ClanService.Send("ClanWar/RequestClanWarInfo", packet, (MaldivesResult result, JsonData ack) =>
			{
				bool isWarEnd = false;
				ClanWarInfo warInfo = null;
				List<ClanWarStageInfo> stages1 = null;
				List<ClanWarStageInfo> stages2 = null;
				ClanWarDefenceInfo defence = null;
				List<long> targets = null;
				ClanInventory inventory1 = null;
				ClanInventory inventory2 = null;
				List<ClanWarBattleLogInfo> logs = null;
				if (result.isSuccess)
				{
					// false unless IS_WAR_END exists, is not null and holds true.
					isWarEnd = ack.ContainsKey("IS_WAR_END") && ack["IS_WAR_END"] != null && (bool)ack["IS_WAR_END"];
					warInfo = ClanService.Read<ClanWarInfo>(ack, "CLAN_WAR_INFO");
					// The stage lists, targets and battle logs are never null on success; the
					// defence info and both inventories stay null when absent.
					stages1 = ClanService.ReadList<ClanWarStageInfo>(ack, "STAGE_LIST_1") ?? new List<ClanWarStageInfo>();
					stages2 = ClanService.ReadList<ClanWarStageInfo>(ack, "STAGE_LIST_2") ?? new List<ClanWarStageInfo>();
					defence = ClanService.Read<ClanWarDefenceInfo>(ack, "DEFENCE_INFO");
					targets = ClanService.ReadList<long>(ack, "ATTACK_TARGET_LIST") ?? new List<long>();
					inventory1 = ClanService.Read<ClanInventory>(ack, "INVENTORY_1");
					inventory2 = ClanService.Read<ClanInventory>(ack, "INVENTORY_2");
					logs = ClanService.ReadList<ClanWarBattleLogInfo>(ack, "BATTLE_LOG_LIST") ?? new List<ClanWarBattleLogInfo>();
				}
				if (callback != null) callback(result, isWarEnd, warInfo, stages1, stages2, defence, targets, inventory1, inventory2, logs);
			});
		}

		public static void GetClanWarStageList(long warIdx, long clanIdx, OnGetClanWarStageList callback)
		{
			ClanService.Send("ClanWar/RequestClanWarStageList", ClanService.WarPacket(warIdx, clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				// null on failure, empty when STAGE_LIST is absent.
				List<ClanWarStageInfo> stages = result.isSuccess ? (ClanService.ReadList<ClanWarStageInfo>(ack, "STAGE_LIST") ?? new List<ClanWarStageInfo>()) : null;
				if (callback != null) callback(result, stages);
			});
		}

		/// <summary>
		/// Chooses the defender to attack: the answer is the defender as a match opponent.
		/// </summary>
		public static void GetClanWarTargetUserInfo(long warIdx, long targetClanIdx, long targetMemberIdx, OnGetClanWarTargetUserInfo callback)
		{
			// Here the packet's CLAN_IDX is the target clan, not the player's clan.
			JsonData packet = ClanService.WarPacket(warIdx, targetClanIdx);
			packet["TARGET_MEMBER_IDX"] = targetMemberIdx;
			ClanService.Send("ClanWar/RequestTargetUserInfo", packet, (MaldivesResult result, JsonData ack) =>
			{
				// The defender comes under the key PICKED_NPC_DATA and is mapped to a
				// ClanMatchUserProfile.
				ClanMatchUserProfile profile = result.isSuccess ? ClanService.Read<ClanMatchUserProfile>(ack, "PICKED_NPC_DATA") : null;
				if (callback != null) callback(result, profile);
			});
		}

		public static void GetClanInventory(long clanIdx, OnGetClanInventory callback)
		{
			// A ClanWar endpoint with a plain clan packet, no war index.
			ClanService.Send("ClanWar/RequestClanInventory", ClanService.ClanPacket(clanIdx), (MaldivesResult result, JsonData ack) =>
			{
				ClanInventory inventory = result.isSuccess ? ClanService.Read<ClanInventory>(ack, "CLAN_INVENTORY") : null;
				if (callback != null) callback(result, inventory);
			});
		}

		public static void RequestGameStart(long warIdx, long clanIdx, long targetClanIdx, long targetMemberIdx, OnRequestGameStart callback)
		{
			// CLAN_IDX is the player's clan and TARGET_CLAN_IDX the opponent's, unlike
			// GetClanWarTargetUserInfo, where CLAN_IDX holds the target.
			JsonData packet = ClanService.WarPacket(warIdx, clanIdx);
			packet["TARGET_CLAN_IDX"] = targetClanIdx;
			packet["TARGET_MEMBER_IDX"] = targetMemberIdx;
			ClanService.Send("ClanWar/requestGameStart", packet, (MaldivesResult result, JsonData ack) =>
			{
				long matchIdx = 0;
				RewardItem reward = null;
				ClanExpChangeInfo expInfo = null;
				List<PlayLog> enemyLogs = null;
				if (result.isSuccess)
				{
					// 0 when MATCH_IDX is absent; RequestGameResult sends the same key, MATCH_IDX.
					matchIdx = ack.ContainsKey("MATCH_IDX") ? (long)ack["MATCH_IDX"] : 0L;
					reward = ClanService.Read<RewardItem>(ack, "REWARD_INFO");
					expInfo = ClanService.Read<ClanExpChangeInfo>(ack, "CLAN_EXP_INFO");
					// The enemy's logs come under ENEMY_LOG_DATA, not PLAY_LOG_LIST.
					enemyLogs = ClanService.ReadList<PlayLog>(ack, "ENEMY_LOG_DATA");
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, matchIdx, reward, expInfo, enemyLogs);
			});
		}

		public static void RequestGameResult(long warIdx, long targetClanIdx, long targetMemberIdx, long matchIdx, ClanMatchAnalytics analytics, OnRequestGameResult callback)
		{
			// As in GetClanWarTargetUserInfo, CLAN_IDX here holds the target clan.
			JsonData packet = ClanService.WarPacket(warIdx, targetClanIdx);
			packet["TARGET_MEMBER_IDX"] = targetMemberIdx;
			packet["MATCH_IDX"] = matchIdx;
			// The analytics object goes to JSON text and back into a JsonData tree, so it nests in
			// the packet as an object rather than as a quoted string.
			packet["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(analytics));
			ClanService.Send("ClanWar/requestGameResult", packet, (MaldivesResult result, JsonData ack) =>
			{
				MatchResult matchResult = null;
				ClanWarStageInfo stage = null;
				int winPoint = 0;
				ClanWarBattleLogInfo battleLog = null;
				List<PlayLog> logs = null;
				if (result.isSuccess)
				{
					matchResult = ClanService.Read<MatchResult>(ack, "MATCH_RESULT");
					stage = ClanService.Read<ClanWarStageInfo>(ack, "STAGE_INFO");
					// 0 when ACQUIRE_WIN_POINT is missing.
					winPoint = ClanService.ReadInt(ack, "ACQUIRE_WIN_POINT");
					battleLog = ClanService.Read<ClanWarBattleLogInfo>(ack, "BATTLE_LOG_INFO");
					logs = ClanService.ReadList<PlayLog>(ack, "PLAY_LOG_LIST");
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, matchResult, stage, winPoint, battleLog, logs);
			});
		}

		//--------------------------------------------------------------
		// Clan skills
		//--------------------------------------------------------------
		/// <summary>
		/// Opens a clan skill slot for spirit gold; the answer gives the spirit gold left.
		/// </summary>
		public static void RequestOpenClanSkillSlot(byte slotIdx, OnClanSkillSlotOpenResult callback)
		{
			JsonData packet = new JsonData();
			// Widened to int because JsonData has no conversion from byte.
			packet["SLOT_IDX"] = (int)slotIdx;
			ClanService.Send("Clan/RequestOpenClanSkillSlot", packet, (MaldivesResult result, JsonData ack) =>
			{
				long spiritGold = 0;
				ClanSkillSlotItem slot = null;
				if (result.isSuccess)
				{
					// 0 when SPIRIT_GOLD is absent; no profile refresh follows, so the gold left
					// reaches the caller only through the callback.
					spiritGold = ack.ContainsKey("SPIRIT_GOLD") ? (long)ack["SPIRIT_GOLD"] : 0L;
					slot = ClanService.Read<ClanSkillSlotItem>(ack, "CLAN_SKILL_SLOT");
				}
				if (callback != null) callback(result, spiritGold, slot);
			});
		}

		public static void RequestUpdateClanSkillSlot(byte slotIdx, short skillId, OnUpdateClanSkillSlotResult callback)
		{
			JsonData packet = new JsonData();
			packet["SLOT_IDX"] = (int)slotIdx;
			// The byte slot index and short skill id are both widened to int for JsonData.
			packet["SKILL_ID"] = (int)skillId;
			ClanService.Send("Clan/RequestUpdateClanSkillSlot", packet, (MaldivesResult result, JsonData ack) =>
			{
				// The slot after the change, null on failure or when CLAN_SKILL_SLOT is absent.
				ClanSkillSlotItem slot = result.isSuccess ? ClanService.Read<ClanSkillSlotItem>(ack, "CLAN_SKILL_SLOT") : null;
				if (callback != null) callback(result, slot);
			});
		}

		public static void RequestPurchaseClanSkill(long clanIdx, short skillId, OnPurchaseClanSkillResult callback)
		{
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["SKILL_ID"] = (int)skillId;
			ClanService.Send("Clan/RequestPurchaseClanSkill", packet, (MaldivesResult result, JsonData ack) =>
			{
				string moneyType;
				long amount;
				ClanSkillItem skill;
				// ReadSkillAnswer fills all three out values on either branch and refreshes the
				// profile only on success.
				ClanService.ReadSkillAnswer(result, ack, out moneyType, out amount, out skill);
				if (callback != null) callback(result, moneyType, amount, skill);
			});
		}

		public static void RequestUpgradeClanSkill(long clanIdx, int skillId, int abilityId, int abilityLevel, OnUpgradeClanSkillResult callback)
		{
			// The ids and level are already int, so no widening is needed.
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["SKILL_ID"] = skillId;
			packet["ABILITY_ID"] = abilityId;
			packet["ABILITY_LEVEL"] = abilityLevel;
			ClanService.Send("Clan/RequestUpgradeClanSkill", packet, (MaldivesResult result, JsonData ack) =>
			{
				string moneyType;
				long amount;
				ClanSkillItem skill;
				// Same answer reading as the purchase; only the request differs.
				ClanService.ReadSkillAnswer(result, ack, out moneyType, out amount, out skill);
				if (callback != null) callback(result, moneyType, amount, skill);
			});
		}

		//--------------------------------------------------------------
		// Helpers
		//--------------------------------------------------------------
		private static void ReadSkillAnswer(MaldivesResult result, JsonData ack, out string moneyType, out long amount, out ClanSkillItem skill)
		{
			// C# needs every out value assigned on every path, so the defaults are set before the
			// failure return.
			moneyType = null;
			amount = 0;
			skill = null;
			if (!result.isSuccess)
			{
				return;
			}
			// null when REMAIN_MONEY_TYPE is absent; the cast expects a string value.
			moneyType = ack.ContainsKey("REMAIN_MONEY_TYPE") ? (string)ack["REMAIN_MONEY_TYPE"] : null;
			// 0 when REMAIN_MONEY is absent.
			amount = ack.ContainsKey("REMAIN_MONEY") ? (long)ack["REMAIN_MONEY"] : 0L;
			skill = ClanService.Read<ClanSkillItem>(ack, "CLAN_SKILL");
			// Refreshed after the money and skill are read, and before the caller's callback runs.
			ClanService.RefreshProfile(ack);
		}

		private static void SendMembers(string url, long clanIdx, long targetMemberIdx, OnExpelClanMember callback)
		{
			// Used by the expel and the master change: both send MemberPacket and read the clan
			// plus a member list that is empty rather than null on success.
			ClanService.Send(url, ClanService.MemberPacket(clanIdx, targetMemberIdx), (MaldivesResult result, JsonData ack) =>
			{
				ClanInfo info = null;
				List<ClanMemberInfo> members = null;
				if (result.isSuccess)
				{
					info = ClanService.Read<ClanInfo>(ack, "CLAN_INFO");
					members = ClanService.ReadList<ClanMemberInfo>(ack, "CLAN_MEMBER_LIST") ?? new List<ClanMemberInfo>();
				}
				if (callback != null) callback(result, info, members);
			});
		}

		private static void SendLeaderBoard(string url, int startRank, int rankCount, OnClanLeaderBoard callback)
		{
			JsonData packet = new JsonData();
			packet["START_RANK"] = startRank;
			packet["RANK_COUNT"] = rankCount;
			ClanService.Send(url, packet, (MaldivesResult result, JsonData ack) =>
			{
				// null on failure, empty when CLAN_LIST is absent.
				List<ClanInfo> list = result.isSuccess ? (ClanService.ReadList<ClanInfo>(ack, "CLAN_LIST") ?? new List<ClanInfo>()) : null;
				if (callback != null) callback(result, list);
			});
		}

		/// <summary>
		/// A request whose answer is a reward (REWARD_LIST): the rewards are given to the player.
		/// </summary>
		private static void SendReward(string url, JsonData packet, OnClanDailyReward callback)
		{
			ClanService.Send(url, packet, (MaldivesResult result, JsonData ack) =>
			{
				List<GameItemReward> rewards = null;
				if (result.isSuccess)
				{
					// Empty rather than null on success, so ApplyReward and the callback always
					// get a list then.
					rewards = ClanService.ReadList<GameItemReward>(ack, "REWARD_LIST") ?? new List<GameItemReward>();
					// The rewards are given before the profile refresh and before the callback, so
					// the callback sees them already applied.
					RewardService.ApplyReward(rewards);
					ClanService.RefreshProfile(ack);
				}
				if (callback != null) callback(result, rewards);
			});
		}

		private static JsonData ClanPacket(long clanIdx)
		{
			// A new JsonData on each call; MemberPacket and WarPacket add to it, and callers may
			// add fields freely.
			JsonData packet = new JsonData();
			packet["CLAN_IDX"] = clanIdx;
			return packet;
		}

		private static JsonData MemberPacket(long clanIdx, long targetMemberIdx)
		{
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["TARGET_MEMBER_IDX"] = targetMemberIdx;
			return packet;
		}

		private static JsonData WarPacket(long warIdx, long clanIdx)
		{
			JsonData packet = ClanService.ClanPacket(clanIdx);
			packet["WAR_IDX"] = warIdx;
			return packet;
		}

		private static void RefreshProfile(JsonData ack)
		{
			if (PCDataManager.available)
			{
				PCDataManager.instance.RefreshProfile(ack);
			}
		}

		private static void Send(string url, JsonData packet, Action<MaldivesResult, JsonData> answer)
		{
			// The request packet the listener hands back (req) is dropped: handlers see only the
			// result and the answer.
			MaldivesUnityController.Instance.SendPacket(url, packet, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
			{
				answer(result, ack);
			}));
		}

		private static T Read<T>(JsonData ack, string key) where T : class
		{
			// A key that exists but holds null reads the same as a missing one.
			if (!ack.ContainsKey(key) || ack[key] == null)
			{
				return null;
			}
			// The subtree goes back to JSON text and is mapped to T; the class constraint lets the
			// method return null.
			return JsonMapper.ToObject<T>(ack[key].ToJson());
		}

		private static List<T> ReadList<T>(JsonData ack, string key)
		{
			if (!ack.ContainsKey(key) || ack[key] == null)
			{
				return null;
			}
			// No class constraint, so T can be a value type such as long for member index lists.
			return JsonMapper.ToObject<List<T>>(ack[key].ToJson());
		}

		private static int ReadInt(JsonData ack, string key)
		{
			// 0 for a missing or null key; the cast expects an integer value.
			return (ack.ContainsKey(key) && ack[key] != null) ? (int)ack[key] : 0;
		}
	}
}
