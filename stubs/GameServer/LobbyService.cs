// Stands in for the game's server: what the client asks for as it enters the lobby (besides the shop list, in
// ShopService), each answered from the member's state and the seed's tables (the loading screen asks the league's
// before the member has a boxer: no MY_DATA then, no last week).
//   SuperRich/RequestSuperRichInfo   -> SUPERRICH_INFO (the luxuries the member owns)
//   SuperRich/RequestSuperRichSlot   -> SUPERRICH_SLOT (the ones it shows; -1 for a kind none is set up of: its dummy)
//   DivisionLeague/RequestDivisionRanking     -> RANKING_DATA (the member's division)
//   DivisionLeague/RequestDivisionTopRanking  -> MAX_DIVISION, MAX_RANK, MY_DATA, RANKING_DATA (the whole league)
//   DivisionLeague/RequestPrevReward  -> USER_DATA, PREV_RANKING, PREV_REWARD, PREV_WEEK_IDX (last week's league:
//     the member's standing then, if it had one, and its reward, once)
//   MatchBase/GetDivisionRankingProfileData TARGET_MEMBER_IDX -> DIVISION_PROFILE_DATA
//   EventLeague/RequestEventLeague    -> EVENT_LEAGUE_INFO, EVENT_LEAGUE_DIFFICULTY_INFO, EVENT_LEAGUE_NPC (the seed's
//     event league), EVENT_LEAGUE_PROGRESS (the member's)
//   EventLeague/RequestEventLeagueProgress -> EVENT_LEAGUE_PROGRESS
//   Mail/DownloadMailList, Mail/DownloadFriendPointMailList -> MAIL_ARRAY; Mail/GetUnreadMailCount,
//     Mail/GetUnreadFriendPointMailCount SUB_TYPE? -> UNREAD_COUNT; Mail/DeleteMail MAIL_IDX (the record's mails)
//   SystemMessage/RequestSystemMessageList -> SYSTEM_MSG_LIST; SystemMessage/RequestGameMessageList -> GAME_MSG_LIST
//     (each {MESSAGE_LIST, UPDATE_TIME})
//   Achievement/RequestAchievementList -> ACHIEVEMENT_LIST
//   TimeBox/RequestTimeBoxInfo -> TIMEBOX_INFO (the member's reward box slots: {slot_list, winningbox_point,
//     vehicle_use_cnt}, empty for a member that never won a box), USER_DATA (its AP charged: the winning box asks
//     when its countdown to the next charge ends)
using System;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class LobbyService
	{
		public static void Register(Routes routes)
		{
			routes.Post("SuperRich/RequestSuperRichInfo", LobbyService.SuperRichInfo);
			routes.Post("SuperRich/RequestSuperRichSlot", LobbyService.SuperRichSlot);
			routes.Post("DivisionLeague/RequestDivisionRanking", LobbyService.DivisionRanking);
			routes.Post("DivisionLeague/RequestDivisionTopRanking", LobbyService.DivisionTopRanking);
			routes.Post("DivisionLeague/RequestPrevReward", LobbyService.PrevReward, changes: true);
			routes.Post("MatchBase/GetDivisionRankingProfileData", LobbyService.DivisionProfile);
			routes.Post("EventLeague/RequestEventLeague", LobbyService.EventLeague);
			routes.Post("EventLeague/RequestEventLeagueProgress", LobbyService.EventLeagueProgress);
			routes.Post("Mail/DownloadMailList", (Call call) => LobbyService.MailList(call, false));
			routes.Post("Mail/DownloadFriendPointMailList", (Call call) => LobbyService.MailList(call, true));
			routes.Post("Mail/GetUnreadMailCount", (Call call) => LobbyService.UnreadCount(call, false));
			routes.Post("Mail/GetUnreadFriendPointMailCount", (Call call) => LobbyService.UnreadCount(call, true));
			routes.Post("Mail/DeleteMail", LobbyService.DeleteMail, changes: true);
			routes.Post("TimeBox/RequestTimeBoxInfo", LobbyService.TimeBoxInfo);
			routes.Post("SystemMessage/RequestSystemMessageList", (Call call) => LobbyService.Messages(call, "SYSTEM_MSG_LIST"));
			routes.Post("SystemMessage/RequestGameMessageList", (Call call) => LobbyService.Messages(call, "GAME_MSG_LIST"));
			routes.Post("Achievement/RequestAchievementList", LobbyService.AchievementList);
		}

		private static JsonObject SuperRichInfo(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["SUPERRICH_INFO"] = Json.Copy(Json.List(call.Member.Data, "SUPERRICH_INFO"));
			return answer;
		}

		private static JsonObject SuperRichSlot(Call call)
		{
			JsonObject slot = Json.CopyObject(Json.Object(call.Member.Data, "SUPERRICH_SLOT"));
			foreach (string key in new string[] { "equipped_house_item_id", "equipped_vehicle_item_id", "equipped_staff_item_id" })
			{
				if (!Json.Has(slot, key))
				{
					slot[key] = -1;
				}
			}
			JsonObject answer = Json.NewObject();
			answer["SUPERRICH_SLOT"] = slot;
			return answer;
		}

		private static JsonObject DivisionRanking(Call call)
		{
			Member member = call.Boxer;
			JsonObject answer = Json.NewObject();
			answer["RANKING_DATA"] = League.Ranking(call.State, League.Division(member));
			return answer;
		}

		private static JsonObject DivisionTopRanking(Call call)
		{
			Member member = call.Member;
			JsonObject league = Json.Section(call.State.Doc, "league");
			int maxRank = Json.Int(league, "maxRank", 50);
			JsonArray top = League.TopRanking(call.State, int.MaxValue);
			int maxDivision = 1;
			foreach (JsonObject entry in Json.Objects(top))
			{
				maxDivision = Math.Max(maxDivision, Json.Int(entry, "DIVISION", 1));
			}
			JsonObject mine = League.Find(top, member.Idx);
			JsonArray shown = new JsonArray();
			foreach (JsonObject entry in Json.Objects(top))
			{
				if (shown.Count < maxRank)
				{
					shown.Add(Json.CopyObject(entry));
				}
			}
			JsonObject answer = Json.NewObject();
			answer["MAX_DIVISION"] = maxDivision;
			answer["MAX_RANK"] = maxRank;
			if (mine != null)
			{
				answer["MY_DATA"] = Json.CopyObject(mine);
			}
			answer["RANKING_DATA"] = shown;
			return answer;
		}

		/// <summary>
		/// Weeks since the seed's seasonStart (a Monday, UTC), the first being 0.
		/// </summary>
		public static int Week(GameState state)
		{
			DateTime start;
			string text = Json.String(Json.Section(state.Doc, "league"), "seasonStart", "2024-01-01");
			if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out start))
			{
				start = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			}
			return Math.Max(0, (int)((DateTime.UtcNow - start).TotalDays / 7));
		}

		/// <summary>
		/// A week's number in the league's cycle of seasonWeeks weeks (1 to seasonWeeks), as the client's
		/// league table counts them.
		/// </summary>
		public static int WeekIdx(GameState state, int week)
		{
			int weeks = Math.Max(1, Json.Int(Json.Section(state.Doc, "league"), "seasonWeeks", 4));
			return (week % weeks) + 1;
		}

		/// <summary>
		/// Records that the member fought in the league this week (LEAGUE_WEEK, and LAST_DIVISION_WEEK_IDX in
		/// USER_DATA).
		/// </summary>
		public static void MarkLeagueWeek(GameState state, Member member)
		{
			int week = LobbyService.Week(state);
			member.Record["LEAGUE_WEEK"] = week;
			member.User["LAST_DIVISION_WEEK_IDX"] = LobbyService.WeekIdx(state, week);
		}

		/// <summary>
		/// Last week's league. When the member fought in a week that has ended and wasn't rewarded for it yet,
		/// its standing then (PREV_RANKING) and the seed's weekly reward (given now, once).
		/// </summary>
		private static JsonObject PrevReward(Call call)
		{
			Member member = call.Member;
			int week = LobbyService.Week(call.State);
			int leagueWeek = Json.Int(member.Record, "LEAGUE_WEEK", -1);
			JsonArray prevRanking = new JsonArray();
			JsonNode prevReward = null;
			if (leagueWeek >= 0 && leagueWeek < week && Json.Int(member.Record, "REWARDED_WEEK", -1) < leagueWeek)
			{
				prevRanking = League.Ranking(call.State, League.Division(member));
				JsonArray rewards = Json.Array(Json.Section(call.State.Doc, "league"), "weeklyReward");
				prevReward = Rewards.Give(call.State, member, rewards);
				member.Record["REWARDED_WEEK"] = leagueWeek;
			}
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			answer["PREV_RANKING"] = prevRanking;
			answer["PREV_REWARD"] = prevReward;
			answer["PREV_WEEK_IDX"] = LobbyService.WeekIdx(call.State, Math.Max(0, week - 1));
			return answer;
		}

		private static JsonObject DivisionProfile(Call call)
		{
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			JsonObject entry = null;
			foreach (JsonObject e in League.Entries(call.State))
			{
				if (Json.Long(e, "MEMBER_IDX") == target)
				{
					entry = e;
				}
			}
			if (entry == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no league entry " + target);
			}
			JsonArray ranking = League.Ranking(call.State, Json.Int(entry, "DIVISION", 1));
			JsonObject answer = Json.NewObject();
			answer["DIVISION_PROFILE_DATA"] = Json.CopyObject(League.Find(ranking, target));
			return answer;
		}

		private static JsonObject EventLeague(Call call)
		{
			JsonObject eventLeague = Json.Section(call.State.Doc, "eventLeague");
			JsonObject answer = Json.NewObject();
			answer["EVENT_LEAGUE_INFO"] = Json.CopyObject(Json.Object(eventLeague, "EVENT_LEAGUE_INFO"));
			answer["EVENT_LEAGUE_DIFFICULTY_INFO"] = Json.Copy(Json.List(eventLeague, "EVENT_LEAGUE_DIFFICULTY_INFO"));
			answer["EVENT_LEAGUE_NPC"] = Json.Copy(Json.List(eventLeague, "EVENT_LEAGUE_NPC"));
			answer["EVENT_LEAGUE_PROGRESS"] = Json.Copy(Json.List(call.Member.Data, "EVENT_LEAGUE_PROGRESS"));
			return answer;
		}

		private static JsonObject EventLeagueProgress(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["EVENT_LEAGUE_PROGRESS"] = Json.Copy(Json.List(call.Member.Data, "EVENT_LEAGUE_PROGRESS"));
			return answer;
		}

		/// <summary>
		/// The member's mails (MAIL in its record, each a MailData {MailIdx, MailSubType, FromMemberIdx,
		/// SenderName, MailContent, MailReward, ExpireDate...} with the server's own FRIEND_POINT and READ marks),
		/// the friend-point ones or the others, of one MailSubType when the request names one (SUB_TYPE).
		/// </summary>
		private static JsonArray Mails(Call call, bool friendPoint)
		{
			JsonArray mails = new JsonArray();
			bool bySubType = Json.Has(call.Body, "SUB_TYPE");
			long subType = Json.Long(call.Body, "SUB_TYPE");
			foreach (JsonObject mail in Json.Objects(Json.Array(call.Member.Record, "MAIL")))
			{
				if (Json.Bool(mail, "FRIEND_POINT") != friendPoint || (bySubType && Json.Long(mail, "MailSubType") != subType))
				{
					continue;
				}
				mails.Add(Json.CopyObject(mail));
			}
			return mails;
		}

		private static JsonObject MailList(Call call, bool friendPoint)
		{
			JsonObject answer = Json.NewObject();
			answer["MAIL_ARRAY"] = LobbyService.Mails(call, friendPoint);
			return answer;
		}

		private static JsonObject UnreadCount(Call call, bool friendPoint)
		{
			int count = 0;
			foreach (JsonObject mail in Json.Objects(LobbyService.Mails(call, friendPoint)))
			{
				if (!Json.Bool(mail, "READ"))
				{
					count++;
				}
			}
			JsonObject answer = Json.NewObject();
			answer["UNREAD_COUNT"] = count;
			return answer;
		}

		private static JsonObject DeleteMail(Call call)
		{
			long mailIdx = Json.Long(call.Body, "MAIL_IDX");
			JsonArray mails = Json.List(call.Member.Record, "MAIL");
			JsonObject mail = Json.Find(mails, "MailIdx", mailIdx);
			if (mail == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no mail " + mailIdx);
			}
			mails.Remove(mail);
			return Json.NewObject();
		}

		private static JsonObject Messages(Call call, string key)
		{
			JsonObject answer = Json.NewObject();
			answer[key] = Json.Copy(Json.Section(Json.Section(call.State.Doc, "messages"), key));
			return answer;
		}

		private static JsonObject TimeBoxInfo(Call call)
		{
			JsonObject boxes = Json.Section(call.Member.Data, "TIMEBOX_INFO");
			if (!boxes.ContainsKey("slot_list"))
			{
				boxes["slot_list"] = new JsonArray();
				boxes["winningbox_point"] = 0;
				boxes["vehicle_use_cnt"] = 0;
			}
			JsonObject answer = CharacterService.UserAnswer(call.Member);
			answer["TIMEBOX_INFO"] = Json.Copy(TimeBoxService.Boxes(call.State, call.Member));
			return answer;
		}

		private static JsonObject AchievementList(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["ACHIEVEMENT_LIST"] = Json.Copy(Json.List(call.Member.Data, "ACHIEVEMENTS"));
			return answer;
		}
	}
}
