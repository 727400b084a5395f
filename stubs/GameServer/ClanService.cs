// Stands in for the game's server: the clans (the seed's and the ones members found), each a ClanInfo as the client
// reads it {ClanIdx, Name, Notice, SymbolMarkId, MasterMemberIdx, MasterMembmerName, MemberCount, Level, ClanPoint,
// ClanRank, DonationPoint, AutoJoin, JoinCondition} with the server's own MEMBERS ([ClanMemberInfo]), JOIN_REQUESTS
// ([ClanJoinHistoryInfo]), CHAT ([ClanChatInfo]), SHOW_RECOMMEND and SHOW_SEARCH. A member's clan is USER_DATA
// CLAN_IDX. Answers that change the member carry USER_DATA (PCDataManager.RefreshProfile).
//   Clan/RequestClanRecommendList -> CLAN_LIST (the clans shown as recommended that have room, not the member's)
//   Clan/RequestSearchClan CLAN_NAME -> CLAN_INFO (a searchable clan of that name, or none)
//   Clan/RequestJoinClan CLAN_IDX -> RESULT (1 joined: CLAN_INFO, CLAN_MEMBER_LIST, CLAN_REWARD_INFO, CLAN_RANK_INFO,
//     USER_DATA; 0 the request waits for the master), PLAY_LOG_LIST
//   Clan/RequestClanJoinReqList -> JOIN_LIST (the member's waiting requests)
//   Clan/RequestClanJoinRecvList -> JOIN_LIST (the requests the member's clan received)
//   Clan/RequestCreateClan PRICE_IS_CASH, CLAN_NAME, SYMBOL_MARK_ID, NOTICE, AUTO_JOIN -> CLAN_INFO, CLAN_MEMBER_LIST,
//     USER_DATA (the seed's price paid, in gold or at the shop's rate in
//     cash; the member is the master)
//   Clan/RequestMyClanInfo CLAN_IDX -> CLAN_INFO, CLAN_MEMBER_LIST, CLAN_REWARD_INFO, CLAN_RANK_INFO
//   Clan/RequestClanProfile CLAN_IDX -> CLAN_INFO, CLAN_MEMBER_LIST
//   Clan/RequestRefreshClanInfo CLAN_IDX -> CLAN_INFO, CLAN_SKILL_LIST, ATTEND_MEMBER_COUNT, CLAN_SKILL_SLOT (the member's),
//     CLAN_WAR_INFO (ClanWarService's)
//   Clan/RequestLeaveClan CLAN_IDX -> USER_DATA
//   Clan/RequestClanDailyReward -> REWARD_LIST, USER_DATA (the seed's daily reward, once a day)
//   Clan/RequestClanBoxReward -> REWARD_LIST, USER_DATA (the box the clan's donations reached in the last period, once
//     a member: see DonationPeriod; CLAN_REWARD_INFO HasDonationReward, LastDonationPoint)
//   Clan/RequestGetClanChatList -> CHAT_LIST; Clan/RequestSendClanChat MESSAGE -> CHAT_LIST
//   Clan/RequestClanLeaderBoard, Clan/RequestClanSeasonLeaderBoard START_RANK, RANK_COUNT -> CLAN_LIST (by ClanPoint;
//     the season's by the season's points, in ClanPoint)
// The master's (the clan's master only):
//   Clan/RequestAcceptClanMember CLAN_IDX, TARGET_MEMBER_IDX -> CLAN_INFO, CLAN_MEMBER_LIST, PLAY_LOG_LIST (the request's
//     player joins); Clan/RequestRejectClanMember CLAN_IDX, TARGET_MEMBER_IDX (the request is dropped)
//   Clan/RequestDeleteClanJoinRecvHistory TARGET_MEMBER_IDX_LIST (those requests are dropped)
//   Clan/RequestExpelClanMember, Clan/RequestChangeClanMaster CLAN_IDX, TARGET_MEMBER_IDX -> CLAN_INFO, CLAN_MEMBER_LIST
//   Clan/RequestUpdateClanNotice CLAN_IDX, NOTICE; Clan/RequestChangeClanOption CLAN_IDX, AUTO_JOIN, SHOW_RECOMMEND,
//     SHOW_SEARCH, JOIN_CONDITION -> CLAN_INFO
//   Clan/RequestUpdateClanName CLAN_IDX, CLAN_NAME; Clan/RequestChangeClanMark CLAN_IDX, SYMBOL_MARK_ID -> CLAN_INFO,
//     USER_DATA (the seed's renameCost / markCost in cash)
//   Clan/RequestChangeMemberPosition CLAN_IDX, TARGET_MEMBER_IDX, POSITION (1 member, 2 manager) -> CLAN_MEMBER_INFO
// Clan skills (the clan's CLAN_SKILLS, each a ClanSkillItem {SKILL_ID, ABILITY_LEVEL_1..3}; the seed's clanSkills give
// each skill's price and the price of an ability level; a master or manager buys and raises them):
//   Clan/RequestPurchaseClanSkill CLAN_IDX, SKILL_ID -> CLAN_SKILL, REMAIN_MONEY_TYPE, REMAIN_MONEY
//   Clan/RequestUpgradeClanSkill CLAN_IDX, SKILL_ID, ABILITY_ID (1 to 3), ABILITY_LEVEL (the next) -> the same
//   Clan/RequestOpenClanSkillSlot SLOT_IDX (the next closed one) -> SPIRIT_GOLD, CLAN_SKILL_SLOT (the member's
//     {OpenSlotCount, ClanSkillSlot_1..3}, its slots paid in spirit gold at the seed's slotPrices, as the client's
//     ClanSkillSlotCost01 (the second slot) and ClanSkillSlotCost02 (the others) show them)
//   Clan/RequestUpdateClanSkillSlot SLOT_IDX, SKILL_ID (a skill of the clan, 0 to empty it) -> CLAN_SKILL_SLOT
// Seasons (the seed's season {start, seconds} as the client's SCHEDULE_Season): a clan's SeasonPoint counts in its
// SeasonNo (a seed clan's in the season it is first seen in), the season before in LastSeasonPoint/LastSeasonNo. A
// member whose clan had a rank in the season before (CLAN_REWARD_INFO HasSeasonReward, SeasonId, SeasonRank) claims
// its seasonRewards band once: Clan/RequestGetSeasonReward -> the reward by mail.
// Donations: Clan/RequestDonateItem GEAR_SN_LIST (spare gear, which leaves the member) -> DONATE_POINT (the gear's
//   points, the seed's happyPoints by gear id as GearItemTable's HappyPoint, added to the clan's DonationPoint and the
//   member's DONATION_POINT), CLAN_INFO, USER_DATA
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ClanService
	{
		// The client's codes for a clan name in use and a name it refuses.
		public const int ClanNameExists = 98707;
		public const int ClanNameError = 98704;

		// The client's ClanPositionType.
		public const short Normal = 1;
		public const short Manager = 2;
		public const short Master = 3;

		public static void Register(Routes routes)
		{
			routes.Post("Clan/RequestClanRecommendList", ClanService.RecommendList);
			routes.Post("Clan/RequestSearchClan", ClanService.Search);
			routes.Post("Clan/RequestJoinClan", ClanService.Join, changes: true);
			routes.Post("Clan/RequestClanJoinReqList", ClanService.JoinReqList);
			routes.Post("Clan/RequestClanJoinRecvList", ClanService.JoinRecvList);
			routes.Post("Clan/RequestCreateClan", ClanService.Create, changes: true);
			routes.Post("Clan/RequestMyClanInfo", ClanService.MyClanInfo);
			routes.Post("Clan/RequestClanProfile", ClanService.Profile);
			routes.Post("Clan/RequestRefreshClanInfo", ClanService.RefreshInfo, changes: true);
			routes.Post("Clan/RequestLeaveClan", ClanService.Leave, changes: true);
			routes.Post("Clan/RequestClanDailyReward", ClanService.DailyReward, changes: true);
			routes.Post("Clan/RequestGetClanChatList", ClanService.ChatList);
			routes.Post("Clan/RequestSendClanChat", ClanService.SendChat, changes: true);
			routes.Post("Clan/RequestClanLeaderBoard", ClanService.LeaderBoard);
			routes.Post("Clan/RequestClanSeasonLeaderBoard", ClanService.SeasonLeaderBoard);
			routes.Post("Clan/RequestAcceptClanMember", ClanService.Accept, changes: true);
			routes.Post("Clan/RequestRejectClanMember", ClanService.Reject, changes: true);
			routes.Post("Clan/RequestDeleteClanJoinRecvHistory", ClanService.DeleteRecvHistory, changes: true);
			routes.Post("Clan/RequestExpelClanMember", ClanService.Expel, changes: true);
			routes.Post("Clan/RequestChangeClanMaster", ClanService.ChangeMaster, changes: true);
			routes.Post("Clan/RequestUpdateClanNotice", ClanService.UpdateNotice, changes: true);
			routes.Post("Clan/RequestChangeClanOption", ClanService.ChangeOption, changes: true);
			routes.Post("Clan/RequestPurchaseClanSkill", ClanService.PurchaseSkill, changes: true);
			routes.Post("Clan/RequestUpgradeClanSkill", ClanService.UpgradeSkill, changes: true);
			routes.Post("Clan/RequestOpenClanSkillSlot", ClanService.OpenSkillSlot, changes: true);
			routes.Post("Clan/RequestUpdateClanSkillSlot", ClanService.UpdateSkillSlot, changes: true);
			routes.Post("Clan/RequestDonateItem", ClanService.Donate, changes: true);
			routes.Post("Clan/RequestGetSeasonReward", ClanService.SeasonReward, changes: true);
			ClanWarService.Register(routes);
			routes.Post("Clan/RequestUpdateClanName", ClanService.UpdateName, changes: true);
			routes.Post("Clan/RequestChangeClanMark", ClanService.ChangeMark, changes: true);
			routes.Post("Clan/RequestChangeMemberPosition", ClanService.ChangePosition, changes: true);
			routes.Post("Clan/RequestClanBoxReward", ClanService.BoxReward, changes: true);
		}

		private static JsonObject Settings(GameState state)
		{
			return Json.Section(state.Doc, "clan");
		}

		public static JsonArray Clans(GameState state)
		{
			return Json.List(state.Doc, "clans");
		}

		public static JsonObject Find(GameState state, long clanIdx)
		{
			return clanIdx > 0 ? Json.Find(ClanService.Clans(state), "ClanIdx", clanIdx) : null;
		}

		/// <summary>
		/// The member's clan, which it must have.
		/// </summary>
		private static JsonObject MyClan(Call call)
		{
			JsonObject clan = ClanService.Find(call.State, Json.Long(call.Boxer.User, "CLAN_IDX"));
			if (clan == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the member has no clan");
			}
			return clan;
		}

		private static int MaxMembers(GameState state)
		{
			return Json.Int(ClanService.Settings(state), "maxMembers", 30);
		}

		/// <summary>
		/// The clan as the client's ClanInfo (without the server's lists).
		/// </summary>
		private static JsonObject Info(JsonObject clan)
		{
			JsonObject info = Json.NewObject();
			foreach (string key in new string[] { "ClanIdx", "Name", "Notice", "SymbolMarkId", "MasterMemberIdx", "MasterMembmerName", "Level", "ClanPoint", "ClanRank", "DonationPoint", "AutoJoin", "JoinCondition" })
			{
				info[key] = Json.Copy(Json.Get(clan, key));
			}
			info["MemberCount"] = Json.List(clan, "MEMBERS").Count;
			return info;
		}

		/// <summary>
		/// The member as a ClanMemberInfo row, from its own data.
		/// </summary>
		private static JsonObject MemberRow(Member member, short position)
		{
			JsonObject row = Json.NewObject();
			row["MemberIdx"] = member.Idx;
			row["Name"] = member.UserName;
			row["Country"] = Json.String(member.User, "COUNTRY", string.Empty);
			row["ThumbnailUrl"] = Json.String(member.User, "PROFILE_IMG_URL", string.Empty);
			row["Introduction"] = Json.String(member.User, "USER_INTRO_MSG", string.Empty);
			row["Position"] = position;
			row["SCORE"] = member.LeagueScore;
			row["TIER_DATA"] = Json.Int(member.League, "DIVISION", 1);
			row["DONATION_POINT"] = 0;
			row["CONTRIBUTION_POINT"] = 0;
			row["LastPlayTime"] = GameState.Now;
			row["LastDonationTime"] = 0;
			return row;
		}

		private static JsonArray Members(GameState state, JsonObject clan)
		{
			JsonArray rows = new JsonArray();
			foreach (JsonObject row in Json.Objects(Json.List(clan, "MEMBERS")))
			{
				JsonObject copy = Json.CopyObject(row);
				Member member = state.FindMember(Json.Long(row, "MemberIdx"));
				if (member != null)
				{
					// A member of this server: its row as it is now.
					JsonObject now = ClanService.MemberRow(member, (short)Json.Int(row, "Position"));
					now["DONATION_POINT"] = Json.Int(row, "DONATION_POINT");
					now["CONTRIBUTION_POINT"] = Json.Int(row, "CONTRIBUTION_POINT");
					copy = now;
				}
				rows.Add(copy);
			}
			return rows;
		}

		private static string Today()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd");
		}

		private static JsonObject RewardInfo(GameState state, Member member, JsonObject clan)
		{
			JsonObject info = Json.NewObject();
			info["HasDailyReward"] = Json.String(member.Record, "CLAN_DAILY_DAY", string.Empty) != ClanService.Today();
			int lastPeriod = ClanService.DonationPeriod(state, clan) - 1;
			info["HasDonationReward"] = ClanService.LastBox(state, clan) != null && Json.Int(member.Record, "CLAN_BOX_PERIOD", -1) != lastPeriod;
			int last = ClanService.Season(state) - 1;
			int rank = ClanService.SeasonRank(state, clan, last);
			info["HasSeasonReward"] = ClanService.SeasonBand(state, rank) != null && Json.Int(member.Record, "CLAN_SEASON_CLAIMED", -1) != last;
			info["LastDonationPoint"] = Json.Long(clan, "LAST_DONATION_POINT");
			info["SeasonId"] = last;
			info["SeasonRank"] = rank;
			return info;
		}

		private static JsonObject RankInfo(GameState state, JsonObject clan)
		{
			int season = ClanService.Season(state);
			JsonObject info = Json.NewObject();
			info["ClanPoint"] = ClanService.SeasonPoint(state, clan, season);
			info["ClanRank"] = ClanService.SeasonRank(state, clan, season);
			return info;
		}

		/// <summary>
		/// The answer of a member who is in the clan: the clan, its members, the member's rewards and the rank.
		/// </summary>
		private static JsonObject ClanAnswer(Call call, JsonObject clan)
		{
			JsonObject answer = CharacterService.UserAnswer(call.Boxer);
			answer["CLAN_INFO"] = ClanService.Info(clan);
			answer["CLAN_MEMBER_LIST"] = ClanService.Members(call.State, clan);
			answer["CLAN_REWARD_INFO"] = ClanService.RewardInfo(call.State, call.Boxer, clan);
			answer["CLAN_RANK_INFO"] = ClanService.RankInfo(call.State, clan);
			return answer;
		}

		private static JsonObject RecommendList(Call call)
		{
			long mine = Json.Long(call.Boxer.User, "CLAN_IDX");
			JsonArray list = new JsonArray();
			foreach (JsonObject clan in Json.Objects(ClanService.Clans(call.State)))
			{
				if (Json.Long(clan, "ClanIdx") != mine && Json.Bool(clan, "SHOW_RECOMMEND", true) && Json.List(clan, "MEMBERS").Count < ClanService.MaxMembers(call.State))
				{
					list.Add(ClanService.Info(clan));
				}
			}
			JsonObject answer = Json.NewObject();
			answer["CLAN_LIST"] = list;
			return answer;
		}

		private static JsonObject Search(Call call)
		{
			string name = Json.String(call.Body, "CLAN_NAME", string.Empty).Trim();
			JsonObject found = null;
			foreach (JsonObject clan in Json.Objects(ClanService.Clans(call.State)))
			{
				if (Json.Bool(clan, "SHOW_SEARCH", true) && string.Equals(Json.String(clan, "Name", string.Empty), name, StringComparison.OrdinalIgnoreCase))
				{
					found = clan;
				}
			}
			JsonObject answer = Json.NewObject();
			answer["CLAN_INFO"] = found != null ? ClanService.Info(found) : null;
			return answer;
		}

		private static void AddMember(GameState state, JsonObject clan, Member member, short position)
		{
			Json.List(clan, "MEMBERS").Add(ClanService.MemberRow(member, position));
			member.User["CLAN_IDX"] = Json.Long(clan, "ClanIdx");
		}

		/// <summary>
		/// Joins at once a clan that takes anyone (AutoJoin), else leaves a request for its master. The member
		/// must have no clan, the LeaderScore the clan asks for and room in it.
		/// </summary>
		private static JsonObject Join(Call call)
		{
			Member member = call.Boxer;
			if (Json.Long(member.User, "CLAN_IDX") > 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the member has a clan already");
			}
			JsonObject clan = ClanService.Find(call.State, Json.Long(call.Body, "CLAN_IDX"));
			if (clan == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no clan " + Json.Long(call.Body, "CLAN_IDX"));
			}
			if (member.LeagueScore < Json.Int(clan, "JoinCondition") || Json.List(clan, "MEMBERS").Count >= ClanService.MaxMembers(call.State))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the clan doesn't take the member");
			}
			JsonObject answer;
			if (Json.Bool(clan, "AutoJoin"))
			{
				ClanService.AddMember(call.State, clan, member, ClanService.Normal);
				ClanService.DropRequests(call.State, member.Idx);
				answer = ClanService.ClanAnswer(call, clan);
				answer["RESULT"] = 1;
			}
			else
			{
				JsonArray requests = Json.List(clan, "JOIN_REQUESTS");
				if (Json.Find(requests, "FromMemberIdx", member.Idx) == null)
				{
					JsonObject request = Json.NewObject();
					request["ClanIdx"] = Json.Long(clan, "ClanIdx");
					request["FromMemberIdx"] = member.Idx;
					request["MemberName"] = member.UserName;
					request["Country"] = Json.String(member.User, "COUNTRY", string.Empty);
					request["ProfileImgUrl"] = Json.String(member.User, "PROFILE_IMG_URL", string.Empty);
					request["Introduction"] = Json.String(member.User, "USER_INTRO_MSG", string.Empty);
					request["SCORE"] = member.LeagueScore;
					request["TIER_DATA"] = Json.Int(member.League, "DIVISION", 1);
					request["SendDate"] = GameState.Now;
					requests.Add(request);
				}
				answer = Json.NewObject();
				answer["RESULT"] = 0;
			}
			answer["PLAY_LOG_LIST"] = new JsonArray();
			return answer;
		}

		// A member who joined a clan: its requests to the others are gone.
		private static void DropRequests(GameState state, long memberIdx)
		{
			foreach (JsonObject clan in Json.Objects(ClanService.Clans(state)))
			{
				JsonArray requests = Json.List(clan, "JOIN_REQUESTS");
				JsonObject request = Json.Find(requests, "FromMemberIdx", memberIdx);
				if (request != null)
				{
					requests.Remove(request);
				}
			}
		}

		private static JsonObject JoinReqList(Call call)
		{
			JsonArray list = new JsonArray();
			foreach (JsonObject clan in Json.Objects(ClanService.Clans(call.State)))
			{
				JsonObject request = Json.Find(Json.List(clan, "JOIN_REQUESTS"), "FromMemberIdx", call.Boxer.Idx);
				if (request != null)
				{
					list.Add(Json.CopyObject(request));
				}
			}
			JsonObject answer = Json.NewObject();
			answer["JOIN_LIST"] = list;
			return answer;
		}

		private static JsonObject JoinRecvList(Call call)
		{
			JsonObject clan = ClanService.Find(call.State, Json.Long(call.Boxer.User, "CLAN_IDX"));
			JsonObject answer = Json.NewObject();
			answer["JOIN_LIST"] = clan != null ? Json.Copy(Json.List(clan, "JOIN_REQUESTS")) : new JsonArray();
			return answer;
		}

		/// <summary>
		/// Founds a clan: a new name of 2 to 16 characters, the seed's price (in cash when the member pays so),
		/// the member its master and only member.
		/// </summary>
		private static JsonObject Create(Call call)
		{
			Member member = call.Boxer;
			if (Json.Long(member.User, "CLAN_IDX") > 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the member has a clan already");
			}
			string name = ClanService.NewName(call);
			JsonObject settings = ClanService.Settings(call.State);
			bool cash = Json.Bool(call.Body, "PRICE_IS_CASH");
			long price = Json.Long(settings, "createCost", 0);
			if (cash)
			{
				// The gold price in cash, at the shop's rate.
				long goldPerCash = Math.Max(1, Json.Long(Json.Section(call.State.Doc, "shop"), "goldPerCash", 100));
				price = (price + goldPerCash - 1) / goldPerCash;
			}
			member.Pay(cash ? Member.PriceCash : Member.PriceGold, price);

			long clanIdx = Json.Long(settings, "nextClanIdx", 5001);
			settings["nextClanIdx"] = clanIdx + 1;
			JsonObject clan = Json.NewObject();
			clan["ClanIdx"] = clanIdx;
			clan["Name"] = name;
			clan["Notice"] = Json.String(call.Body, "NOTICE", string.Empty);
			clan["SymbolMarkId"] = Json.String(call.Body, "SYMBOL_MARK_ID", string.Empty);
			clan["MasterMemberIdx"] = member.Idx;
			clan["MasterMembmerName"] = member.UserName;
			clan["Level"] = 1;
			clan["ClanPoint"] = 0;
			clan["ClanRank"] = 0;
			clan["DonationPoint"] = 0;
			clan["AutoJoin"] = Json.Bool(call.Body, "AUTO_JOIN");
			clan["JoinCondition"] = 0;
			clan["MEMBERS"] = new JsonArray();
			ClanService.Clans(call.State).Add(clan);
			ClanService.AddMember(call.State, clan, member, ClanService.Master);
			ClanService.DropRequests(call.State, member.Idx);

			JsonObject answer = CharacterService.UserAnswer(member);
			answer["CLAN_INFO"] = ClanService.Info(clan);
			answer["CLAN_MEMBER_LIST"] = ClanService.Members(call.State, clan);
			answer["PLAY_LOG_LIST"] = new JsonArray();
			return answer;
		}

		/// <summary>
		/// The request's CLAN_NAME: 2 to 16 characters, no clan's name yet.
		/// </summary>
		private static string NewName(Call call)
		{
			string name = Json.String(call.Body, "CLAN_NAME", string.Empty).Trim();
			if (name.Length < 2 || name.Length > 16)
			{
				throw new ServerError(ClanService.ClanNameError, "clan name of " + name.Length + " characters");
			}
			foreach (JsonObject other in Json.Objects(ClanService.Clans(call.State)))
			{
				if (string.Equals(Json.String(other, "Name", string.Empty), name, StringComparison.OrdinalIgnoreCase))
				{
					throw new ServerError(ClanService.ClanNameExists, "clan name in use: " + name);
				}
			}
			return name;
		}

		private static JsonObject MyClanInfo(Call call)
		{
			JsonObject clan = ClanService.MyClan(call);
			if (Json.Long(clan, "ClanIdx") != Json.Long(call.Body, "CLAN_IDX"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "not the member's clan");
			}
			return ClanService.ClanAnswer(call, clan);
		}

		private static JsonObject Profile(Call call)
		{
			JsonObject clan = ClanService.Find(call.State, Json.Long(call.Body, "CLAN_IDX"));
			if (clan == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no clan " + Json.Long(call.Body, "CLAN_IDX"));
			}
			JsonObject answer = Json.NewObject();
			answer["CLAN_INFO"] = ClanService.Info(clan);
			answer["CLAN_MEMBER_LIST"] = ClanService.Members(call.State, clan);
			return answer;
		}

		private static JsonObject RefreshInfo(Call call)
		{
			JsonObject clan = ClanService.MyClan(call);
			JsonObject answer = Json.NewObject();
			answer["CLAN_INFO"] = ClanService.Info(clan);
			answer["CLAN_SKILL_LIST"] = Json.Copy(Json.List(clan, "CLAN_SKILLS"));
			answer["ATTEND_MEMBER_COUNT"] = Json.List(clan, "MEMBERS").Count;
			answer["CLAN_SKILL_SLOT"] = Json.CopyObject(ClanService.SkillSlot(call.Boxer));
			answer["CLAN_WAR_INFO"] = ClanWarService.WarInfo(call.State, Json.Long(clan, "ClanIdx"));
			return answer;
		}

		/// <summary>
		/// Leaves the clan; a master leaves it to the next member, and a clan left empty is gone.
		/// </summary>
		private static JsonObject Leave(Call call)
		{
			Member member = call.Boxer;
			JsonObject clan = ClanService.MyClan(call);
			JsonArray members = Json.List(clan, "MEMBERS");
			JsonObject row = Json.Find(members, "MemberIdx", member.Idx);
			if (row != null)
			{
				members.Remove(row);
			}
			member.User["CLAN_IDX"] = 0;
			if (members.Count == 0)
			{
				ClanService.Clans(call.State).Remove(clan);
			}
			else if (Json.Long(clan, "MasterMemberIdx") == member.Idx)
			{
				JsonObject next = (JsonObject)members[0];
				next["Position"] = ClanService.Master;
				clan["MasterMemberIdx"] = Json.Long(next, "MemberIdx");
				clan["MasterMembmerName"] = Json.String(next, "Name", string.Empty);
			}
			return CharacterService.UserAnswer(member);
		}

		private static JsonObject DailyReward(Call call)
		{
			Member member = call.Boxer;
			ClanService.MyClan(call);
			if (Json.String(member.Record, "CLAN_DAILY_DAY", string.Empty) == ClanService.Today())
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the clan's daily reward was taken today");
			}
			member.Record["CLAN_DAILY_DAY"] = ClanService.Today();
			return ClanService.RewardAnswer(call, Json.List(ClanService.Settings(call.State), "dailyReward"));
		}

		private static JsonObject RewardAnswer(Call call, JsonArray rewards)
		{
			JsonObject answer = CharacterService.UserAnswer(call.Boxer);
			answer["REWARD_LIST"] = Rewards.Give(call.State, call.Boxer, rewards);
			answer["USER_DATA"] = CharacterService.UserAnswer(call.Boxer)["USER_DATA"].DeepClone();
			return answer;
		}

		/// <summary>
		/// The clan's donation period now (the seed's donationBox {start, seconds}, as the client's
		/// SCHEDULE_ClanDonationReward, 0 the first): at a new period the points of the one before are the clan's
		/// LAST_DONATION_POINT and DonationPoint starts again from 0.
		/// </summary>
		public static int DonationPeriod(GameState state, JsonObject clan)
		{
			JsonObject settings = Json.Object(ClanService.Settings(state), "donationBox");
			DateTime start = DateTime.Parse(Json.String(settings, "start"), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
			int now = (int)Math.Floor((DateTime.UtcNow - start).TotalSeconds / Json.Double(settings, "seconds"));
			int period = Json.Int(clan, "DONATION_PERIOD", now);
			if (period != now)
			{
				clan["LAST_DONATION_POINT"] = period == now - 1 ? Json.Long(clan, "DonationPoint") : 0;
				clan["DonationPoint"] = 0;
			}
			clan["DONATION_PERIOD"] = now;
			return now;
		}

		/// <summary>
		/// The box the clan's last period reached (the seed's donationBox boxes, each from its points on), or none.
		/// </summary>
		private static JsonObject LastBox(GameState state, JsonObject clan)
		{
			JsonObject found = null;
			foreach (JsonObject box in Json.Objects(Json.List(Json.Object(ClanService.Settings(state), "donationBox"), "boxes")))
			{
				if (Json.Long(box, "points") <= Json.Long(clan, "LAST_DONATION_POINT"))
				{
					found = box;
				}
			}
			return found;
		}

		/// <summary>
		/// The member's box of the clan's last donation period, once.
		/// </summary>
		private static JsonObject BoxReward(Call call)
		{
			JsonObject clan = ClanService.MyClan(call);
			int last = ClanService.DonationPeriod(call.State, clan) - 1;
			JsonObject box = ClanService.LastBox(call.State, clan);
			if (box == null || Json.Int(call.Boxer.Record, "CLAN_BOX_PERIOD", -1) == last)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no clan box to take");
			}
			call.Boxer.Record["CLAN_BOX_PERIOD"] = last;
			return ClanService.RewardAnswer(call, Json.List(box, "reward"));
		}

		private static JsonObject ChatList(Call call)
		{
			JsonObject clan = ClanService.MyClan(call);
			JsonObject answer = Json.NewObject();
			answer["CHAT_LIST"] = Json.Copy(Json.List(clan, "CHAT"));
			return answer;
		}

		private static JsonObject SendChat(Call call)
		{
			JsonObject clan = ClanService.MyClan(call);
			string message = Json.String(call.Body, "MESSAGE", string.Empty);
			if (message.Trim().Length == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "an empty chat message");
			}
			JsonObject chat = Json.NewObject();
			chat["member_idx"] = call.Boxer.Idx;
			chat["Id"] = call.Boxer.UserName;
			chat["Message"] = message;
			chat["SubmitDateTime"] = GameState.Now;
			JsonArray list = Json.List(clan, "CHAT");
			list.Add(chat);
			while (list.Count > 50)
			{
				list.RemoveAt(0);
			}
			return ClanService.ChatList(call);
		}

		/// <summary>
		/// The clans by ClanPoint, from START_RANK (1 the first), RANK_COUNT of them, each with its rank.
		/// </summary>
		private static JsonObject LeaderBoard(Call call)
		{
			return ClanService.Board(call, (JsonObject clan) => Json.Long(clan, "ClanPoint"));
		}

		private static JsonObject SeasonLeaderBoard(Call call)
		{
			int season = ClanService.Season(call.State);
			return ClanService.Board(call, (JsonObject clan) => ClanService.SeasonPoint(call.State, clan, season));
		}

		private static JsonObject Board(Call call, Func<JsonObject, long> points)
		{
			List<JsonObject> clans = new List<JsonObject>(Json.Objects(ClanService.Clans(call.State)));
			clans.Sort((JsonObject a, JsonObject b) => points(b).CompareTo(points(a)));
			int start = Math.Max(1, Json.Int(call.Body, "START_RANK", 1));
			int count = Math.Max(0, Json.Int(call.Body, "RANK_COUNT", clans.Count));
			JsonArray list = new JsonArray();
			for (int i = start - 1; i < clans.Count && list.Count < count; i++)
			{
				JsonObject info = ClanService.Info(clans[i]);
				info["ClanPoint"] = points(clans[i]);
				info["ClanRank"] = i + 1;
				list.Add(info);
			}
			JsonObject answer = Json.NewObject();
			answer["CLAN_LIST"] = list;
			return answer;
		}

		/// <summary>
		/// The member's clan, of which it must be the master.
		/// </summary>
		private static JsonObject MasterClan(Call call)
		{
			JsonObject clan = ClanService.MyClan(call);
			if (Json.Long(clan, "MasterMemberIdx") != call.Boxer.Idx)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the member is not its clan's master");
			}
			return clan;
		}

		private static JsonObject MembersAnswer(Call call, JsonObject clan)
		{
			JsonObject answer = Json.NewObject();
			answer["CLAN_INFO"] = ClanService.Info(clan);
			answer["CLAN_MEMBER_LIST"] = ClanService.Members(call.State, clan);
			answer["PLAY_LOG_LIST"] = new JsonArray();
			return answer;
		}

		private static JsonObject TakeRequest(JsonObject clan, long memberIdx)
		{
			JsonArray requests = Json.List(clan, "JOIN_REQUESTS");
			JsonObject request = Json.Find(requests, "FromMemberIdx", memberIdx);
			if (request == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no request to join from " + memberIdx);
			}
			requests.Remove(request);
			return request;
		}

		/// <summary>
		/// The master takes a player who asked to join: a member of this server joins as itself, another player
		/// with what its request told.
		/// </summary>
		private static JsonObject Accept(Call call)
		{
			JsonObject clan = ClanService.MasterClan(call);
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			if (Json.List(clan, "MEMBERS").Count >= ClanService.MaxMembers(call.State))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the clan is full");
			}
			JsonObject request = ClanService.TakeRequest(clan, target);
			Member member = call.State.FindMember(target);
			if (member != null)
			{
				if (Json.Long(member.User, "CLAN_IDX") > 0)
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "the player joined another clan");
				}
				ClanService.AddMember(call.State, clan, member, ClanService.Normal);
				ClanService.DropRequests(call.State, target);
			}
			else
			{
				JsonObject row = Json.NewObject();
				row["MemberIdx"] = target;
				row["Name"] = Json.String(request, "MemberName", string.Empty);
				row["Country"] = Json.String(request, "Country", string.Empty);
				row["ThumbnailUrl"] = Json.String(request, "ProfileImgUrl", string.Empty);
				row["Introduction"] = Json.String(request, "Introduction", string.Empty);
				row["Position"] = ClanService.Normal;
				row["SCORE"] = Json.Int(request, "SCORE");
				row["TIER_DATA"] = Json.Int(request, "TIER_DATA");
				row["DONATION_POINT"] = 0;
				row["CONTRIBUTION_POINT"] = 0;
				row["LastPlayTime"] = GameState.Now;
				row["LastDonationTime"] = 0;
				Json.List(clan, "MEMBERS").Add(row);
			}
			return ClanService.MembersAnswer(call, clan);
		}

		private static JsonObject Reject(Call call)
		{
			ClanService.TakeRequest(ClanService.MasterClan(call), Json.Long(call.Body, "TARGET_MEMBER_IDX"));
			return Json.NewObject();
		}

		private static JsonObject DeleteRecvHistory(Call call)
		{
			JsonObject clan = ClanService.MasterClan(call);
			foreach (JsonNode idx in Json.List(call.Body, "TARGET_MEMBER_IDX_LIST"))
			{
				JsonArray requests = Json.List(clan, "JOIN_REQUESTS");
				JsonObject request = Json.Find(requests, "FromMemberIdx", Json.Long(idx));
				if (request != null)
				{
					requests.Remove(request);
				}
			}
			return Json.NewObject();
		}

		private static JsonObject OtherMember(Call call, JsonObject clan)
		{
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			JsonObject row = Json.Find(Json.List(clan, "MEMBERS"), "MemberIdx", target);
			if (row == null || target == call.Boxer.Idx)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "not another member of the clan: " + target);
			}
			return row;
		}

		private static JsonObject Expel(Call call)
		{
			JsonObject clan = ClanService.MasterClan(call);
			JsonObject row = ClanService.OtherMember(call, clan);
			Json.List(clan, "MEMBERS").Remove(row);
			Member member = call.State.FindMember(Json.Long(row, "MemberIdx"));
			if (member != null)
			{
				member.User["CLAN_IDX"] = 0;
			}
			return ClanService.MembersAnswer(call, clan);
		}

		private static JsonObject ChangeMaster(Call call)
		{
			JsonObject clan = ClanService.MasterClan(call);
			JsonObject row = ClanService.OtherMember(call, clan);
			JsonObject mine = Json.Find(Json.List(clan, "MEMBERS"), "MemberIdx", call.Boxer.Idx);
			if (mine != null)
			{
				mine["Position"] = ClanService.Normal;
			}
			row["Position"] = ClanService.Master;
			clan["MasterMemberIdx"] = Json.Long(row, "MemberIdx");
			clan["MasterMembmerName"] = Json.String(row, "Name", string.Empty);
			return ClanService.MembersAnswer(call, clan);
		}

		private static JsonObject UpdateNotice(Call call)
		{
			JsonObject clan = ClanService.MasterClan(call);
			clan["Notice"] = Json.String(call.Body, "NOTICE", string.Empty);
			return Json.NewObject();
		}

		private static JsonObject ChangeOption(Call call)
		{
			JsonObject clan = ClanService.MasterClan(call);
			clan["AutoJoin"] = Json.Bool(call.Body, "AUTO_JOIN");
			clan["SHOW_RECOMMEND"] = Json.Bool(call.Body, "SHOW_RECOMMEND", true);
			clan["SHOW_SEARCH"] = Json.Bool(call.Body, "SHOW_SEARCH", true);
			clan["JoinCondition"] = Math.Max(0, Json.Int(call.Body, "JOIN_CONDITION"));
			JsonObject answer = Json.NewObject();
			answer["CLAN_INFO"] = ClanService.Info(clan);
			return answer;
		}

		/// <summary>
		/// The master renames the clan for the seed's renameCost in cash.
		/// </summary>
		private static JsonObject UpdateName(Call call)
		{
			JsonObject clan = ClanService.MasterClan(call);
			return ClanService.PaidChange(call, clan, "Name", ClanService.NewName(call), "renameCost");
		}

		private static JsonObject PaidChange(Call call, JsonObject clan, string key, string value, string cost)
		{
			call.Boxer.Pay(Member.PriceCash, Json.Long(ClanService.Settings(call.State), cost));
			clan[key] = value;
			JsonObject answer = CharacterService.UserAnswer(call.Boxer);
			answer["CLAN_INFO"] = ClanService.Info(clan);
			return answer;
		}

		/// <summary>
		/// The master changes the clan's emblem for the seed's markCost in cash.
		/// </summary>
		private static JsonObject ChangeMark(Call call)
		{
			JsonObject clan = ClanService.MasterClan(call);
			string mark = Json.String(call.Body, "SYMBOL_MARK_ID", string.Empty);
			if (mark.Length == 0 || mark == Json.String(clan, "SymbolMarkId"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no new emblem: " + mark);
			}
			return ClanService.PaidChange(call, clan, "SymbolMarkId", mark, "markCost");
		}

		/// <summary>
		/// The master makes another member a manager or a plain member (POSITION).
		/// </summary>
		private static JsonObject ChangePosition(Call call)
		{
			JsonObject row = ClanService.OtherMember(call, ClanService.MasterClan(call));
			short position = (short)Json.Int(call.Body, "POSITION");
			if (position != ClanService.Normal && position != ClanService.Manager)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no position " + position);
			}
			row["Position"] = position;
			JsonObject answer = Json.NewObject();
			answer["CLAN_MEMBER_INFO"] = Json.CopyObject(row);
			return answer;
		}

		/// <summary>
		/// The member's clan, in which it must be a manager or the master.
		/// </summary>
		private static JsonObject ManagedClan(Call call)
		{
			JsonObject clan = ClanService.MyClan(call);
			JsonObject row = Json.Find(Json.List(clan, "MEMBERS"), "MemberIdx", call.Boxer.Idx);
			if (Json.Long(clan, "MasterMemberIdx") != call.Boxer.Idx && (row == null || Json.Int(row, "Position") < ClanService.Manager))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the member doesn't manage its clan");
			}
			return clan;
		}

		private static JsonObject SkillPrice(GameState state, int skillId)
		{
			JsonObject price = Json.Find(Json.List(ClanService.Settings(state), "skills"), "SKILL_ID", skillId);
			if (price == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no clan skill " + skillId);
			}
			return price;
		}

		private static JsonObject SkillAnswer(Member member, string priceType, JsonObject skill)
		{
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["CLAN_SKILL"] = Json.CopyObject(skill);
			answer["REMAIN_MONEY_TYPE"] = priceType;
			answer["REMAIN_MONEY"] = priceType == Member.PriceCash ? member.Cash : member.Gold;
			return answer;
		}

		private static JsonObject PurchaseSkill(Call call)
		{
			JsonObject clan = ClanService.ManagedClan(call);
			int skillId = Json.Int(call.Body, "SKILL_ID");
			JsonObject price = ClanService.SkillPrice(call.State, skillId);
			JsonArray skills = Json.List(clan, "CLAN_SKILLS");
			if (Json.Find(skills, "SKILL_ID", skillId) != null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the clan has skill " + skillId);
			}
			string priceType = Json.String(price, "priceType", Member.PriceGold);
			call.Boxer.Pay(priceType, Json.Long(price, "price"));
			JsonObject skill = Json.NewObject();
			skill["SKILL_ID"] = skillId;
			skill["ABILITY_LEVEL_1"] = 0;
			skill["ABILITY_LEVEL_2"] = 0;
			skill["ABILITY_LEVEL_3"] = 0;
			skills.Add(skill);
			return ClanService.SkillAnswer(call.Boxer, priceType, skill);
		}

		/// <summary>
		/// Raises one ability group of a clan skill by one level, up to the seed's maxAbilityLevel; a level costs
		/// upgradePrice times the level.
		/// </summary>
		private static JsonObject UpgradeSkill(Call call)
		{
			JsonObject clan = ClanService.ManagedClan(call);
			int skillId = Json.Int(call.Body, "SKILL_ID");
			JsonObject price = ClanService.SkillPrice(call.State, skillId);
			JsonObject skill = Json.Find(Json.List(clan, "CLAN_SKILLS"), "SKILL_ID", skillId);
			int group = Json.Int(call.Body, "ABILITY_ID");
			if (skill == null || group < 1 || group > 3)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no ability " + group + " of clan skill " + skillId);
			}
			string key = "ABILITY_LEVEL_" + group;
			int level = Json.Int(call.Body, "ABILITY_LEVEL");
			if (level != Json.Int(skill, key) + 1 || level > Json.Int(price, "maxAbilityLevel", 5))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "ability level " + level + " isn't the next one");
			}
			string priceType = Json.String(price, "priceType", Member.PriceGold);
			call.Boxer.Pay(priceType, Json.Long(price, "upgradePrice") * level);
			skill[key] = level;
			return ClanService.SkillAnswer(call.Boxer, priceType, skill);
		}

		private static JsonObject SkillSlot(Member member)
		{
			JsonObject slot = Json.Section(member.Data, "CLAN_SKILL_SLOT");
			foreach (string key in new string[] { "OpenSlotCount", "ClanSkillSlot_1", "ClanSkillSlot_2", "ClanSkillSlot_3" })
			{
				if (!slot.ContainsKey(key))
				{
					slot[key] = 0;
				}
			}
			return slot;
		}

		private static JsonObject OpenSkillSlot(Call call)
		{
			Member member = call.Boxer;
			ClanService.MyClan(call);
			JsonObject slot = ClanService.SkillSlot(member);
			int open = Json.Int(slot, "OpenSlotCount");
			JsonArray prices = Json.List(ClanService.Settings(call.State), "slotPrices");
			if (Json.Int(call.Body, "SLOT_IDX") != open || open >= Math.Min(3, prices.Count))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "slot " + Json.Int(call.Body, "SLOT_IDX") + " isn't the next closed one");
			}
			long price = Json.Long(prices[open]);
			long spiritGold = Json.Long(member.User, "SPIRIT_GOLD");
			if (spiritGold < price)
			{
				throw new ServerError(ErrorCode.NotEnoughSpiritGold, "not enough spirit gold: " + spiritGold + " < " + price);
			}
			member.User["SPIRIT_GOLD"] = spiritGold - price;
			slot["OpenSlotCount"] = open + 1;
			JsonObject answer = Json.NewObject();
			answer["SPIRIT_GOLD"] = spiritGold - price;
			answer["CLAN_SKILL_SLOT"] = Json.CopyObject(slot);
			return answer;
		}

		private static JsonObject UpdateSkillSlot(Call call)
		{
			Member member = call.Boxer;
			JsonObject clan = ClanService.MyClan(call);
			JsonObject slot = ClanService.SkillSlot(member);
			int index = Json.Int(call.Body, "SLOT_IDX");
			int skillId = Json.Int(call.Body, "SKILL_ID");
			if (index < 0 || index >= Json.Int(slot, "OpenSlotCount"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "slot " + index + " isn't open");
			}
			if (skillId != 0 && Json.Find(Json.List(clan, "CLAN_SKILLS"), "SKILL_ID", skillId) == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the clan hasn't skill " + skillId);
			}
			for (int i = 1; i <= 3; i++)
			{
				// A skill sits in one slot only.
				if (skillId != 0 && Json.Int(slot, "ClanSkillSlot_" + i) == skillId)
				{
					slot["ClanSkillSlot_" + i] = 0;
				}
			}
			slot["ClanSkillSlot_" + (index + 1)] = skillId;
			JsonObject answer = Json.NewObject();
			answer["CLAN_SKILL_SLOT"] = Json.CopyObject(slot);
			return answer;
		}

		private static JsonObject Donate(Call call)
		{
			Member member = call.Boxer;
			JsonObject clan = ClanService.MyClan(call);
			List<JsonObject> given = new List<JsonObject>();
			int points = 0;
			foreach (long sn in GearService.SnList(call, "GEAR_SN_LIST"))
			{
				JsonObject gear = GearService.Spare(member, sn);
				JsonObject happy = Json.Find(Json.List(ClanService.Settings(call.State), "happyPoints"), "id", Json.Long(gear, "id"));
				points += happy != null ? Json.Int(happy, "point") : 0;
				given.Add(gear);
			}
			if (given.Count == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no GEAR_SN_LIST");
			}
			foreach (JsonObject gear in given)
			{
				GearService.Remove(member, gear);
			}
			ClanService.DonationPeriod(call.State, clan);
			clan["DonationPoint"] = Json.Long(clan, "DonationPoint") + points;
			JsonObject row = Json.Find(Json.List(clan, "MEMBERS"), "MemberIdx", member.Idx);
			if (row != null)
			{
				row["DONATION_POINT"] = Json.Int(row, "DONATION_POINT") + points;
				row["LastDonationTime"] = GameState.Now;
			}
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["DONATE_POINT"] = points;
			answer["CLAN_INFO"] = ClanService.Info(clan);
			return answer;
		}

		/// <summary>
		/// The number of the season running now (1 the first), as the client counts SCHEDULE_Season.
		/// </summary>
		public static int Season(GameState state)
		{
			JsonObject season = Json.Object(ClanService.Settings(state), "season");
			return (int)Math.Floor((DateTime.UtcNow - ClanService.SeasonStart(state, 1)).TotalSeconds / Json.Double(season, "seconds")) + 1;
		}

		public static DateTime SeasonStart(GameState state, int number)
		{
			JsonObject season = Json.Object(ClanService.Settings(state), "season");
			DateTime start = DateTime.Parse(Json.String(season, "start"), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
			return start.AddSeconds((number - 1) * Json.Double(season, "seconds"));
		}

		private static long SeasonPoint(GameState state, JsonObject clan, int season)
		{
			if (!clan.ContainsKey("SeasonNo"))
			{
				clan["SeasonNo"] = ClanService.Season(state);
			}
			if (Json.Int(clan, "SeasonNo") == season)
			{
				return Json.Long(clan, "SeasonPoint");
			}
			return Json.Int(clan, "LastSeasonNo") == season ? Json.Long(clan, "LastSeasonPoint") : 0;
		}

		/// <summary>
		/// The clan's rank by its points in the season (0: it made none).
		/// </summary>
		private static int SeasonRank(GameState state, JsonObject clan, int season)
		{
			long points = ClanService.SeasonPoint(state, clan, season);
			if (points <= 0)
			{
				return 0;
			}
			int rank = 1;
			foreach (JsonObject other in Json.Objects(ClanService.Clans(state)))
			{
				rank += ClanService.SeasonPoint(state, other, season) > points ? 1 : 0;
			}
			return rank;
		}

		/// <summary>
		/// The seed's season reward of a rank: the first band whose rank it is within.
		/// </summary>
		private static JsonObject SeasonBand(GameState state, int rank)
		{
			foreach (JsonObject band in Json.Objects(Json.List(ClanService.Settings(state), "seasonRewards")))
			{
				if (rank > 0 && rank <= Json.Int(band, "rank"))
				{
					return band;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds points to the clan's season, the season before kept aside once a new one begins.
		/// </summary>
		public static void AddSeasonPoint(GameState state, JsonObject clan, long points)
		{
			int season = ClanService.Season(state);
			ClanService.SeasonPoint(state, clan, season);
			if (Json.Int(clan, "SeasonNo") != season)
			{
				clan["LastSeasonNo"] = Json.Int(clan, "SeasonNo");
				clan["LastSeasonPoint"] = Json.Long(clan, "SeasonPoint");
				clan["SeasonNo"] = season;
				clan["SeasonPoint"] = 0;
			}
			clan["SeasonPoint"] = Json.Long(clan, "SeasonPoint") + points;
		}

		private static JsonObject SeasonReward(Call call)
		{
			Member member = call.Boxer;
			JsonObject clan = ClanService.MyClan(call);
			JsonObject info = ClanService.RewardInfo(call.State, member, clan);
			if (!Json.Bool(info, "HasSeasonReward"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no season reward to claim");
			}
			member.Record["CLAN_SEASON_CLAIMED"] = Json.Int(info, "SeasonId");
			JsonObject reward = Json.Object(ClanService.SeasonBand(call.State, Json.Int(info, "SeasonRank")), "reward");
			FriendService.Mail(member, Json.Long(clan, "ClanIdx"), Json.String(clan, "Name"), string.Empty, "Season " + Json.Int(info, "SeasonId") + " rank " + Json.Int(info, "SeasonRank"), reward);
			return Json.NewObject();
		}
	}
}
