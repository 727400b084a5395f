// Stands in for the game's server: the fights started from the league's records (a revenge on an attacker of the
// defence record; the group match, RecordsGroupMatch; the promoter match, RecordsPromoterMatch; the ranker match,
// RecordsRankerMatch; the friend match, RecordsSocialMatch), answered from the member's match log and the state.
//   MatchBase/GetMatchLog TARGET_MEMBER_IDX, MATCH_SN -> MATCH_LOG_DATA (that entry of the member's match log)
//   RevengeMatch/requestRevengePlayer MATCH_SN -> PICKED_NPC_DATA: the attacker of a defence not yet revenged (a
//     member as it is now, or the seed's opponent); it becomes the picked revenge.
//   RevengeMatch/requestGameStart MATCH_SN -> USER_DATA, GAME_PLAY_DATA (none): the revenge picked; costs the seed's AP.
//     An attacker under a gold shield (a member whose gold was looted) is refused (OpponentGoldShield).
//   RevengeMatch/requestGameResult MATCH_ANALYTICS{MatchSN, Winner, PlayedRoundTime} -> CHANGE_WEEK,
//     CHANGED_DIVISION_SCORE, MATCH_RESULT, PLAY_LOG_LIST, CURRENT_DIVISION_RANKING, USER_DATA, WEALTH_DATA: the
//     defence is revenged (once, win or lose); a win takes back the trophies and gold that defence lost (at least the
//     seed's minWinScore) from an attacker that is a member, and gives the win's experience, a loss the loss's.
//   GET Replay/Video?id= -> the replay kept under that id (the client's ReplayVideo: GUID, Player1, Player2,
//     ActionList), the file a match log's REPLAY_URL names (KeepReplay keeps a fight's tape and gives that URL)
//   Replay/RequestReplayData MATCH_ID, MODE_TYPE -> REPLAY_VIDEO (the replay of that fight of the member's log)
//   Replay/ReportCrackUser ENEMY_MEMBER_IDX, MATCH_ID, MODE_TYPE -> REMAIN_COUNT: the fight of the member's log with
//     that opponent is reported (once), out of the member's reports left today (USER_DATA CRACKER_REPORT_COUNT,
//     the seed's records.reportsPerDay each day); none left is refused.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class RecordsService
	{
		public static void Register(Routes routes)
		{
			routes.Post("MatchBase/GetMatchLog", RecordsService.MatchLogItem);
			routes.Post("RevengeMatch/requestRevengePlayer", RecordsService.RevengePlayer, changes: true);
			routes.Post("RevengeMatch/requestGameStart", RecordsService.RevengeStart, changes: true);
			routes.Post("RevengeMatch/requestGameResult", RecordsService.RevengeResult, changes: true);
			routes.Get("Replay/Video", RecordsService.ReplayVideo);
			routes.Post("Replay/RequestReplayData", RecordsService.ReplayData);
			routes.Post("Replay/ReportCrackUser", RecordsService.ReportCrackUser, changes: true);
			RecordsGroupMatch.Register(routes);
			RecordsPromoterMatch.Register(routes);
			RecordsRankerMatch.Register(routes);
			RecordsSocialMatch.Register(routes);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "match");
		}

		/// <summary>
		/// The entry of the member's match log with that number, or the parameter error.
		/// </summary>
		private static JsonObject LogEntry(Member member, long matchSn)
		{
			JsonObject entry = Json.Find(Json.List(member.Record, "MATCH_LOG"), "MATCH_SN", matchSn);
			if (entry == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no match " + matchSn + " in the log of " + member.Idx);
			}
			return entry;
		}

		private static JsonObject MatchLogItem(Call call)
		{
			Member owner = call.State.FindMember(Json.Long(call.Body, "TARGET_MEMBER_IDX"));
			if (owner == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no member " + Json.Long(call.Body, "TARGET_MEMBER_IDX"));
			}
			JsonObject answer = Json.NewObject();
			answer["MATCH_LOG_DATA"] = Json.CopyObject(RecordsService.LogEntry(owner, Json.Long(call.Body, "MATCH_SN")));
			return answer;
		}

		//--------------------------------------------------------------
		// Revenge
		//--------------------------------------------------------------
		/// <summary>
		/// A boxer to fight as the client reads it (MatchUserProfile): a member with a character as it is now, else
		/// the seed's opponent of that number; no gold, the clan skill slot one object (an empty list is none). Null
		/// when there is none.
		/// </summary>
		public static JsonObject Opponent(Call call, long memberIdx)
		{
			Member member = call.State.FindMember(memberIdx);
			JsonObject profile = null;
			if (member != null && member.HasCharacter && !Json.Has(member.Record, "WITHDRAW_TIME"))
			{
				profile = MatchService.ProfileOf(member);
			}
			else
			{
				JsonObject opponent = Json.Find(Json.Array(call.State.Doc, "opponents"), "MemberIdx", memberIdx);
				profile = opponent == null ? null : Json.CopyObject(opponent);
			}
			if (profile == null)
			{
				return null;
			}
			profile.Remove("Gold");
			if (Json.Get(profile, "ClanSkillSlot") is JsonArray)
			{
				profile["ClanSkillSlot"] = null;
			}
			return profile;
		}

		/// <summary>
		/// The attacker of the defence as an opponent.
		/// </summary>
		private static JsonObject Attacker(Call call, JsonObject entry)
		{
			JsonObject profile = RecordsService.Opponent(call, Json.Long(entry, "TARGET_MEMBER_IDX"));
			if (profile == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the attacker " + Json.Long(entry, "TARGET_MEMBER_IDX") + " is gone");
			}
			return profile;
		}

		/// <summary>
		/// Takes the seed's AP of a fight, or refuses.
		/// </summary>
		public static void PayAp(Call call, Member me)
		{
			MatchService.PayAp(me, Json.Long(RecordsService.Settings(call), "apCost"));
		}

		private static JsonObject Revengeable(Member me, long matchSn)
		{
			JsonObject entry = RecordsService.LogEntry(me, matchSn);
			if (Json.Bool(entry, "IS_ATTACKER") || Json.Bool(entry, "IS_REVENGED"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "match " + matchSn + " can't be revenged");
			}
			return entry;
		}

		private static JsonObject RevengePlayer(Call call)
		{
			Member me = call.Boxer;
			long matchSn = Json.Long(call.Body, "MATCH_SN");
			JsonObject entry = RecordsService.Revengeable(me, matchSn);
			JsonObject enemy = RecordsService.Attacker(call, entry);

			JsonObject match = Json.NewObject();
			match["STATE"] = "revenge picked";
			match["MATCH_SN"] = matchSn;
			match["ENEMY_MEMBER_IDX"] = Json.Long(entry, "TARGET_MEMBER_IDX");
			match["ENEMY_LEVEL"] = Json.Int(enemy, "UserLevel", 1);
			me.Record["MATCH"] = match;

			JsonObject answer = Json.NewObject();
			answer["PICKED_NPC_DATA"] = enemy;
			return answer;
		}

		private static JsonObject RevengeMatch(Member me, string state, long matchSn)
		{
			JsonObject match = Json.Object(me.Record, "MATCH");
			if (match == null || Json.String(match, "STATE") != state || Json.Long(match, "MATCH_SN") != matchSn)
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no revenge of match " + matchSn + " " + state);
			}
			return match;
		}

		private static JsonObject RevengeStart(Call call)
		{
			Member me = call.Boxer;
			long matchSn = Json.Long(call.Body, "MATCH_SN");
			JsonObject match = RecordsService.RevengeMatch(me, "revenge picked", matchSn);
			RecordsService.Revengeable(me, matchSn);
			// An attacker whose gold was looted since (a member's gold shield) can't be fought while its shield lasts.
			Member enemy = call.State.FindMember(Json.Long(match, "ENEMY_MEMBER_IDX"));
			if (enemy != null && Json.Long(enemy.User, "GOLD_PROTECT_EXPIRE_TIME") > GameState.Now)
			{
				throw new ServerError(ErrorCode.OpponentGoldShield, "the attacker " + enemy.Idx + " is under a gold shield");
			}
			RecordsService.PayAp(call, me);
			match["STATE"] = "revenge fighting";
			match["WEEK"] = LobbyService.Week(call.State);

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["GAME_PLAY_DATA"] = null;
			return answer;
		}

		private static JsonObject RevengeResult(Call call)
		{
			Member me = call.Boxer;
			JsonObject settings = RecordsService.Settings(call);
			JsonObject analytics = Json.Object(call.Body, "MATCH_ANALYTICS");
			if (analytics == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no MATCH_ANALYTICS");
			}
			long matchSn = Json.Long(analytics, "MatchSN");
			JsonObject match = RecordsService.RevengeMatch(me, "revenge fighting", matchSn);
			JsonObject entry = RecordsService.Revengeable(me, matchSn);
			bool won = MatchService.PlayerWon(call, analytics);
			me.Record.Remove("MATCH");

			entry["IS_REVENGED"] = true;
			if (Json.Int(match, "WEEK") != LobbyService.Week(call.State))
			{
				JsonObject turned = CharacterService.UserAnswer(me);
				turned["CHANGE_WEEK"] = true;
				turned["CHANGED_DIVISION_SCORE"] = 0;
				return turned;
			}

			long score = 0;
			long gold = 0;
			if (won)
			{
				score = Math.Max(Math.Abs(Json.Long(entry, "LEADER_SCORE")), Json.Long(settings, "minWinScore", 5));
				gold = Json.Long(entry, "LOOTED_GOLD");
				Member attacker = call.State.FindMember(Json.Long(entry, "TARGET_MEMBER_IDX"));
				if (attacker != null)
				{
					gold = Math.Min(gold, attacker.Gold);
					attacker.Gold -= gold;
					attacker.LeagueScore -= Math.Min(score, attacker.LeagueScore);
				}
				me.Gold += gold;
				me.LeagueScore += score;
			}
			long exp = Json.Long(settings, won ? "winExp" : "loseExp", won ? 10 : 3) * Math.Max(1, Json.Int(match, "ENEMY_LEVEL", 1));
			JsonObject levelUp = me.AddExp(exp, call.State);
			PlayLogs.Add(me, PlayLogs.GoldAcquireCount, 0, gold);

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["CHANGE_WEEK"] = false;
			answer["CHANGED_DIVISION_SCORE"] = score;
			answer["MATCH_RESULT"] = MatchService.MatchResult(exp, gold, levelUp);
			answer["PLAY_LOG_LIST"] = Json.Copy(PlayLogs.List(me));
			answer["CURRENT_DIVISION_RANKING"] = League.Ranking(call.State, League.Division(me));
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(me.Data, "WEALTH_DATA"));
			return answer;
		}
	
		//--------------------------------------------------------------
		// Replays
		//--------------------------------------------------------------
		private static JsonObject Replays(GameState state)
		{
			return Json.Section(state.Doc, "replays");
		}

		/// <summary>
		/// Keeps a fight's tape (the client's ReplayVideo) and gives the URL a match log's REPLAY_URL holds for it.
		/// </summary>
		public static string KeepReplay(Call call, JsonObject tape)
		{
			string id = GameState.NewKey("replay");
			RecordsService.Replays(call.State)[id] = Json.CopyObject(tape);
			return call.BaseUrl + "/Replay/Video?id=" + id;
		}

		private static JsonObject Replay(GameState state, string id)
		{
			JsonObject tape = string.IsNullOrEmpty(id) ? null : Json.Object(RecordsService.Replays(state), id);
			if (tape == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no replay " + id);
			}
			return Json.CopyObject(tape);
		}

		private static JsonObject ReplayVideo(Call call)
		{
			return RecordsService.Replay(call.State, call.Arg("id"));
		}

		private static JsonObject ReplayData(Call call)
		{
			JsonObject entry = RecordsService.LogEntry(call.Boxer, Json.Long(call.Body, "MATCH_ID"));
			string url = Json.String(entry, "REPLAY_URL", string.Empty);
			int at = url.IndexOf("id=", StringComparison.Ordinal);
			JsonObject answer = Json.NewObject();
			answer["REPLAY_VIDEO"] = RecordsService.Replay(call.State, at < 0 ? null : Uri.UnescapeDataString(url.Substring(at + 3)));
			return answer;
		}

		private static JsonObject ReportCrackUser(Call call)
		{
			Member me = call.Boxer;
			JsonObject entry = RecordsService.LogEntry(me, Json.Long(call.Body, "MATCH_ID"));
			if (Json.Long(entry, "TARGET_MEMBER_IDX") != Json.Long(call.Body, "ENEMY_MEMBER_IDX"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "match " + Json.Long(call.Body, "MATCH_ID") + " was not against " + Json.Long(call.Body, "ENEMY_MEMBER_IDX"));
			}
			int left = RecordsService.ReportsToday(call.State, me);
			if (!Json.Bool(entry, "IS_REPORTED"))
			{
				if (left <= 0)
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "no reports left today");
				}
				left--;
				entry["IS_REPORTED"] = true;
				me.User["CRACKER_REPORT_COUNT"] = left;
			}
			JsonObject answer = Json.NewObject();
			answer["REMAIN_COUNT"] = left;
			return answer;
		}

		/// <summary>
		/// The member's reports left today (USER_DATA CRACKER_REPORT_COUNT): the seed's records.reportsPerDay again on a
		/// new day.
		/// </summary>
		public static int ReportsToday(GameState state, Member me)
		{
			int perDay = Json.Int(Json.Section(state.Doc, "records"), "reportsPerDay", 3);
			long today = DateTime.UtcNow.Date.Ticks;
			if (Json.Long(me.Record, "REPORT_DAY") != today)
			{
				me.Record["REPORT_DAY"] = today;
				me.User["CRACKER_REPORT_COUNT"] = perDay;
			}
			return Json.Int(me.User, "CRACKER_REPORT_COUNT", perDay);
		}
	}
}
