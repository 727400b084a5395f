// Stands in for the game's server: fights, their start and result, computed from the state.
//   ChallengerMatch/requestMatchPlayer SEARCH_MEMBER_IDX, PRICE_IS_CASH, AD_ID? -> PICKED_NPC_DATA, SEARCH_MATCHINFOLIST,
//     LOG_LIST, USER_DATA, AD_INFO_LIST: a search costs the seed's search price (gold: its searchCosts row
//     by the member's league score, as the client's MatchCostTable; the free search a view of the ad
//     unit AD_ID instead), none while the member lacks the fight's AP; the opponent is the one asked for, else the
//     candidate (seed opponents and other members with a character) nearest the member's league score, not the
//     last one met. What the fight may win is fixed here: LootableGolds (a share of the opponent's gold) and
//     AcquirableLeaderScore (more against a better opponent).
//   ChallengerMatch/requestGameStart ENEMY_MEMBER_IDX -> USER_DATA, DIVISION_LEAGUE_SCORE, GAME_PLAY_DATA (none),
//     UNEXPECTED_MISSION_KEY {DIFFICULT_GROUP, NPC_MISSION_IDX} (a lucky mission, one of match.luckyMissions, at the
//     chance match.luckyMissionRate): the opponent must be the one picked; the fight costs the seed's AP.
//   ChallengerMatch/requestGameResult MATCH_ANALYTICS{Winner, ReplayVideoTape} -> CHANGE_WEEKIDX (true, and nothing else, when the
//     league's week turned during the fight: it doesn't count), MATCH_RESULT (experience, gold,
//     level-up), LOOTED_GOLDS, MISSION_LOOTED_GOLDS (a lucky mission done: a won fight whose player analytics meet
//     it, Guard: BlockCount, LOCK_JAB/HOOK/UPPERCUT: no such hit; lootRate more of the lootable gold), ADD_TROPHY_COUNT, DIVISION_LEAGUE_SCORE, STAR_POINT_CURRENT, PLAY_LOG_LIST (the
//     counters, PlayLogs; the fight's tape kept, both sides' match logs naming it),
//     USER_DATA, WEALTH_DATA, RANKING_DATA, LOSING_STREAK, TIMEBOX_INFO (a win brings its grade's winning points,
//     GradePoints), GET_TIMEBOX_ID (a win's box in an empty slot, FightBox), MATCH_RESULT.WINNING_BONUS_* (a win's
//     bonus while WINNING_BONUS_COUNT lasts, WinningBonus): a win takes the lootable gold and adds the score, a loss takes score
//     off (an opponent that is a member has it the other way round); both give experience (the seed's, times the
//     opponent's level).
//   ArcadeMatch/requestGameStart NPC_ID, MISSION_LEVEL -> USER_DATA (the seed's arcade opponent must exist)
//   ArcadeMatch/requestGameResult MATCH_ANALYTICS{NpcID, PlayedMissionLevel, Winner} -> MATCH_RESULT, CLEAR_NPC,
//     PLAY_LOG_LIST, USER_DATA: a win clears the mission level (ARCADE_PROGRESS), gives the opponent's reward
//     and raises the best grade won against it (the play log ArcadeWinHighLevelNpc, GradeIndex).
//   ChallengerMatch/requestStaffMission STAFF_MISSION_ID, PRICE_IS_CASH | cancel -> USER_DATA, WEALTH_DATA: the player
//     takes one of the staff missions the fight's start offered (SUPER_STAFF_MISSION_ID: match.staffMission, at its
//     rate, to a member whose super rich staff is placed), paying its bet (gold, or cash at the shop's gold a cash),
//     or declines them; a won fight whose result says it done (SUCCESS_STAFF_MISSION, SUCCESS_STAFF_MISSION_ID)
//     gives its reward (gold or cash).
//   ChallengerMatch/RequestMissionAdBonus AD_ID, SUCCESS_STAFF_MISSION, SUCCESS_STAFF_MISSION_ID -> AD_BONUS_VALUE,
//     USER_DATA, WEALTH_DATA, AD_INFO_LIST: an ad watched on the result screen of the last fight, won with its staff
//     mission done, pays the mission's reward again (times the ad unit's VALUE), once.
//   MatchBase/RequestBreakTimeAction ENEMY_MEMBER_IDX, MY_CHOICE, ENEMY_CHOICE -> (nothing read): the break-time
//     choices of the fight under way, kept with it (BREAK_TIME).
//   ChallengerMatch/breakProtect -> USER_DATA: the member gives up its shields (GOLD_PROTECT_EXPIRE_TIME, the gold
//     shield a member gets for match.goldShieldHours when an attacker loots its gold, and EXPIRE_SUPER_PROTECT) to
//     attack.
//   Profile/RequestProfile TARGET_MEMBER_IDX -> PICKED_NPC_DATA {userprofiledata, playlog} (UserProfileData; playlog
//       the member's PLAY_LOG_LIST, none for a seed opponent)
//   RevengeMatch/requestMatchLog -> MATCH_LOG_DATA (the member's last league fights, attacks and defences)
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class MatchService
	{
		private const int MaxMatchLog = 20;

		public static void Register(Routes routes)
		{
			routes.Post("ChallengerMatch/requestMatchPlayer", MatchService.MatchPlayer, changes: true);
			routes.Post("ChallengerMatch/requestGameStart", MatchService.GameStart, changes: true);
			routes.Post("ChallengerMatch/requestGameResult", MatchService.GameResult, changes: true);
			routes.Post("ChallengerMatch/breakProtect", MatchService.BreakProtect, changes: true);
			routes.Post("ChallengerMatch/requestStaffMission", MatchService.StaffMission, changes: true);
			routes.Post("ChallengerMatch/RequestMissionAdBonus", MatchService.MissionAdBonus, changes: true);
			routes.Post("MatchBase/RequestBreakTimeAction", MatchService.BreakTimeAction, changes: true);
			routes.Post("ArcadeMatch/requestGameStart", MatchService.ArcadeStart, changes: true);
			routes.Post("ArcadeMatch/requestGameResult", MatchService.ArcadeResult, changes: true);
			routes.Post("Profile/RequestProfile", MatchService.Profile);
			routes.Post("RevengeMatch/requestMatchLog", MatchService.MatchLog);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "match");
		}

		//--------------------------------------------------------------
		// Opponents
		//--------------------------------------------------------------
		/// <summary>
		/// Everyone the member may fight, as the client's MatchUserProfile: the seed's opponents and the other
		/// members with a character.
		/// </summary>
		public static List<JsonObject> Candidates(Call call, Member me)
		{
			List<JsonObject> candidates = new List<JsonObject>();
			foreach (JsonObject opponent in Json.Objects(Json.Array(call.State.Doc, "opponents")))
			{
				candidates.Add(Json.CopyObject(opponent));
			}
			foreach (Member member in call.State.Members)
			{
				if (member != me && member.HasCharacter && !Json.Has(member.Record, "WITHDRAW_TIME"))
				{
					candidates.Add(MatchService.ProfileOf(member));
				}
			}
			return candidates;
		}

		/// <summary>
		/// A member as an opponent (MatchUserProfile): its profile, stats, skills, worn costumes and gear.
		/// </summary>
		public static JsonObject ProfileOf(Member member)
		{
			JsonObject data = member.Data;
			JsonObject user = member.User;
			JsonObject profile = Json.NewObject();
			profile["MemberIdx"] = member.Idx;
			profile["UserName"] = member.UserName;
			profile["UserLevel"] = member.Level;
			profile["Country"] = Json.String(user, "COUNTRY", string.Empty);
			profile["ProfileImgUrl"] = Json.String(user, "PROFILE_IMG_URL", string.Empty);
			profile["IntroMsg"] = Json.String(user, "USER_INTRO_MSG", string.Empty);
			profile["Gold"] = member.Gold;
			profile["SCORE"] = member.LeagueScore;
			profile["StatData"] = Json.CopyObject(Json.Object(data, "PLAYER_STAT"));
			profile["Skills"] = Json.Copy(Json.List(data, "PURCHASED_SKILLS"));
			profile["SkillSlots"] = Json.Copy(Json.List(data, "SKILL_SLOTS"));
			profile["Costumes"] = Json.Copy(Json.List(data, "EQUIPPED_COSTUMES"));
			profile["GearItems"] = MatchService.EquippedGear(member);
			profile["BreakTimeHpRecoveryCount"] = Json.Int(user, "BREAK_TIME_HP_RECOVERY_COUNT");
			profile["BreakTimeRageCount"] = Json.Int(user, "BREAK_TIME_RAGE_COUNT");
			profile["SuperrichSlot"] = Json.Copy(Json.Object(data, "SUPERRICH_SLOT"));
			profile["ClanSkillList"] = new JsonArray();
			profile["ClanSkillSlot"] = null;
			return profile;
		}

		/// <summary>
		/// The gear in the member's gear slots (EQUIPPED_GEAR_SLOT's GLOVE_SN in GEAR_LIST).
		/// </summary>
		private static JsonArray EquippedGear(Member member)
		{
			JsonArray gear = new JsonArray();
			JsonArray list = Json.Array(member.Data, "GEAR_LIST");
			foreach (JsonObject slot in Json.Objects(Json.Array(member.Data, "EQUIPPED_GEAR_SLOT")))
			{
				JsonObject item = Json.Find(list, "sn", Json.Long(slot, "GLOVE_SN"));
				if (item != null)
				{
					gear.Add(Json.CopyObject(item));
				}
			}
			return gear;
		}

		private static JsonObject Pick(Call call, Member me, long wanted, List<JsonObject> candidates)
		{
			if (candidates.Count == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no opponent to fight");
			}
			if (wanted != 0)
			{
				JsonObject asked = candidates.Find((JsonObject c) => Json.Long(c, "MemberIdx") == wanted);
				if (asked != null)
				{
					return asked;
				}
			}
			long last = Json.Long(Json.Object(me.Record, "MATCH"), "ENEMY_MEMBER_IDX");
			long score = me.LeagueScore;
			JsonObject best = null;
			foreach (JsonObject candidate in candidates)
			{
				if (Json.Long(candidate, "MemberIdx") == last && candidates.Count > 1)
				{
					continue;
				}
				if (best == null || Math.Abs(Json.Long(candidate, "SCORE") - score) < Math.Abs(Json.Long(best, "SCORE") - score))
				{
					best = candidate;
				}
			}
			return best;
		}

		//--------------------------------------------------------------
		// League fight
		//--------------------------------------------------------------
		/// <summary>
		/// A search's gold: the searchCosts row of the highest Score not above the member's leader score (the lowest row
		/// below them all), as the client's MatchCostTable has it.
		/// </summary>
		private static long SearchCost(JsonObject settings, long leaderScore)
		{
			JsonObject best = null;
			JsonObject lowest = null;
			foreach (JsonObject row in Json.Objects(Json.Array(settings, "searchCosts")))
			{
				if (Json.Long(row, "Score") <= leaderScore && (best == null || Json.Long(row, "Score") > Json.Long(best, "Score")))
				{
					best = row;
				}
				if (lowest == null || Json.Long(row, "Score") < Json.Long(lowest, "Score"))
				{
					lowest = row;
				}
			}
			return Json.Long(best ?? lowest, "SearchCost");
		}

		private static JsonObject MatchPlayer(Call call)
		{
			Member me = call.Boxer;
			JsonObject settings = MatchService.Settings(call);
			bool withCash = Json.Bool(call.Body, "PRICE_IS_CASH");
			List<JsonObject> candidates = MatchService.Candidates(call, me);
			JsonObject enemy = MatchService.Pick(call, me, Json.Long(call.Body, "SEARCH_MEMBER_IDX"), candidates);

			// A search is for a fight: none is sold while the member can't pay the fight's AP.
			if (Json.Long(me.User, "AP") < Json.Long(settings, "apCost"))
			{
				throw new ServerError(ErrorCode.NotEnoughAp, "not enough AP for a fight");
			}
			// The free search is paid by the ad it comes with (a view of the member's ad unit).
			if (Json.Has(call.Body, "AD_ID"))
			{
				me.UseAdView(Json.Long(call.Body, "AD_ID"));
			}
			else
			{
				me.Pay(withCash ? Member.PriceCash : Member.PriceGold, withCash ? Json.Long(settings, "searchCash") : MatchService.SearchCost(settings, me.LeagueScore));
			}

			long enemyGold = Json.Long(enemy, "Gold");
			long lootable = Math.Min((long)(enemyGold * Json.Double(settings, "lootRate", 0.1)), Json.Long(settings, "maxLoot", long.MaxValue));
			long scoreGap = Json.Long(enemy, "SCORE") - me.LeagueScore;
			long acquirable = Math.Clamp(Json.Long(settings, "winScore", 20) + scoreGap / 10, Json.Long(settings, "minWinScore", 5), Json.Long(settings, "maxWinScore", 40));
			enemy["LootableGolds"] = lootable;
			enemy["AcquirableLeaderScore"] = acquirable;
			enemy.Remove("Gold");

			JsonObject match = Json.NewObject();
			match["STATE"] = "picked";
			match["ENEMY_MEMBER_IDX"] = Json.Long(enemy, "MemberIdx");
			match["ENEMY_NAME"] = Json.String(enemy, "UserName", string.Empty);
			match["ENEMY_LEVEL"] = Json.Int(enemy, "UserLevel", 1);
			match["LOOTABLE_GOLDS"] = lootable;
			match["ACQUIRABLE_SCORE"] = acquirable;
			me.Record["MATCH"] = match;

			JsonArray others = new JsonArray();
			foreach (JsonObject candidate in candidates)
			{
				if (Json.Long(candidate, "MemberIdx") != Json.Long(enemy, "MemberIdx"))
				{
					JsonObject info = Json.NewObject();
					info["MemberIdx"] = Json.Long(candidate, "MemberIdx");
					others.Add(info);
				}
			}

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["PICKED_NPC_DATA"] = enemy;
			answer["SEARCH_MATCHINFOLIST"] = others;
			answer["LOG_LIST"] = Json.Copy(PlayLogs.List(me));
			answer["STAR_POINT_CURRENT"] = me.LeagueScore;
			answer["AD_INFO_LIST"] = Json.Copy(Json.List(me.Data, "AD_INFO_LIST"));
			return answer;
		}

		private static JsonObject GameStart(Call call)
		{
			Member me = call.Boxer;
			JsonObject match = Json.Object(me.Record, "MATCH");
			long enemyIdx = Json.Long(call.Body, "ENEMY_MEMBER_IDX");
			if (match == null || Json.String(match, "STATE") != "picked" || Json.Long(match, "ENEMY_MEMBER_IDX") != enemyIdx)
			{
				throw new ServerError(ErrorCode.NoFightStarted, "the opponent " + enemyIdx + " was not picked");
			}
			MatchService.PayAp(me, Json.Long(MatchService.Settings(call), "apCost"));
			match["STATE"] = "fighting";
			match["START_TIME"] = GameState.Now;
			match["WEEK"] = LobbyService.Week(call.State);

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["DIVISION_LEAGUE_SCORE"] = GameDataService.LeagueData(me);
			answer["GAME_PLAY_DATA"] = null;
			JsonObject settings = MatchService.Settings(call);
			List<JsonObject> missions = new List<JsonObject>(Json.Objects(Json.Array(settings, "luckyMissions")));
			if (missions.Count > 0 && Random.Shared.NextDouble() < Json.Double(settings, "luckyMissionRate", 0))
			{
				JsonObject mission = missions[Random.Shared.Next(missions.Count)];
				match["LUCKY_MISSION"] = Json.CopyObject(mission);
				JsonObject key = Json.NewObject();
				key["DIFFICULT_GROUP"] = Json.Int(mission, "DIFFICULT_GROUP");
				key["NPC_MISSION_IDX"] = Json.Int(mission, "NPC_MISSION_IDX");
				answer["UNEXPECTED_MISSION_KEY"] = key;
			}
			JsonObject staff = Json.Object(settings, "staffMission");
			if (staff != null && Json.Long(Json.Object(me.Data, "SUPERRICH_SLOT"), "equipped_staff_item_id") > 0 && Random.Shared.NextDouble() < Json.Double(staff, "rate", 0))
			{
				match["STAFF_MISSION_OFFER"] = Json.Int(staff, "ID");
				answer["SUPER_STAFF_MISSION_ID"] = Json.Int(staff, "ID");
			}
			return answer;
		}

		private static JsonObject StaffMission(Call call)
		{
			Member me = call.Boxer;
			JsonObject match = Json.Object(me.Record, "MATCH");
			if (match == null || Json.String(match, "STATE") != "fighting" || !Json.Has(match, "STAFF_MISSION_OFFER"))
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no staff mission offered");
			}
			if (Json.Bool(call.Body, "cancel"))
			{
				match.Remove("STAFF_MISSION_OFFER");
				return CharacterService.UserAnswer(me);
			}
			JsonObject staff = Json.Object(MatchService.Settings(call), "staffMission");
			JsonObject mission = Json.Find(Json.Array(staff, "missions"), "ID", Json.Long(call.Body, "STAFF_MISSION_ID"));
			if (mission == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no staff mission " + Json.Long(call.Body, "STAFF_MISSION_ID"));
			}
			long bet = Json.Long(mission, "betValue");
			if (Json.String(mission, "betType", "N") == Member.PriceGold && bet > 0)
			{
				bool withCash = Json.Bool(call.Body, "PRICE_IS_CASH");
				long goldPerCash = Math.Max(1, Json.Long(Json.Section(call.State.Doc, "shop"), "goldPerCash", 100));
				me.Pay(withCash ? Member.PriceCash : Member.PriceGold, withCash ? (bet + goldPerCash - 1) / goldPerCash : bet);
			}
			match.Remove("STAFF_MISSION_OFFER");
			match["STAFF_MISSION"] = Json.CopyObject(mission);
			JsonObject answer = CharacterService.UserAnswer(me);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(me.Data, "WEALTH_DATA"));
			return answer;
		}

		private static JsonObject BreakTimeAction(Call call)
		{
			JsonObject match = Json.Object(call.Boxer.Record, "MATCH");
			if (match == null || Json.Long(match, "ENEMY_MEMBER_IDX") != Json.Long(call.Body, "ENEMY_MEMBER_IDX"))
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no fight with " + Json.Long(call.Body, "ENEMY_MEMBER_IDX"));
			}
			JsonObject choice = Json.NewObject();
			choice["MY_CHOICE"] = Json.Int(call.Body, "MY_CHOICE");
			choice["ENEMY_CHOICE"] = Json.Int(call.Body, "ENEMY_CHOICE");
			Json.List(match, "BREAK_TIME").Add(choice);
			return Json.NewObject();
		}

		private static JsonObject BreakProtect(Call call)
		{
			Member me = call.Boxer;
			me.User["GOLD_PROTECT_EXPIRE_TIME"] = 0;
			me.User["EXPIRE_SUPER_PROTECT"] = 0;
			return CharacterService.UserAnswer(me);
		}

		public static void PayAp(Member me, long cost)
		{
			long ap = Json.Long(me.User, "AP");
			if (ap < cost)
			{
				throw new ServerError(ErrorCode.NotEnoughAp, "not enough AP: " + ap + " < " + cost);
			}
			me.User["AP"] = ap - cost;
		}

		/// <summary>
		/// Whether the player won, from the analytics' Winner: the name "Player", or the number the seed gives for
		/// it (match.winnerPlayer: eWinnerType.Player's value).
		/// </summary>
		public static bool PlayerWon(Call call, JsonObject analytics)
		{
			JsonNode winner = Json.Get(analytics, "Winner");
			if (winner == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no MATCH_ANALYTICS.Winner");
			}
			string name = Json.String(analytics, "Winner", string.Empty);
			long number;
			if (long.TryParse(name, out number))
			{
				return number == Json.Long(MatchService.Settings(call), "winnerPlayer", 0);
			}
			return string.Equals(name, "Player", StringComparison.OrdinalIgnoreCase);
		}

		private static JsonObject GameResult(Call call)
		{
			Member me = call.Boxer;
			JsonObject settings = MatchService.Settings(call);
			JsonObject match = Json.Object(me.Record, "MATCH");
			JsonObject analytics = Json.Object(call.Body, "MATCH_ANALYTICS");
			if (match == null || Json.String(match, "STATE") != "fighting")
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no fight started");
			}
			if (analytics == null || (Json.Has(analytics, "EnemyMemberIdx") && Json.Long(analytics, "EnemyMemberIdx") != Json.Long(match, "ENEMY_MEMBER_IDX")))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the result is not of the fight started");
			}
			bool won = MatchService.PlayerWon(call, analytics);
			if (Json.Int(match, "WEEK") != LobbyService.Week(call.State))
			{
				// The league's week turned during the fight: the fight doesn't count (the client reads nothing else).
				me.Record.Remove("MATCH");
				JsonObject turned = Json.NewObject();
				turned["CHANGE_WEEKIDX"] = true;
				return turned;
			}

			long gold = won ? Json.Long(match, "LOOTABLE_GOLDS") : 0;
			long missionGold = won && MatchService.LuckyMissionDone(Json.Object(match, "LUCKY_MISSION"), Json.Object(analytics, "PlayerAnalytics"))
				? (long)(Json.Long(match, "LOOTABLE_GOLDS") * Json.Double(Json.Object(match, "LUCKY_MISSION"), "lootRate")) : 0;
			long trophies = won ? Json.Long(match, "ACQUIRABLE_SCORE") : -Math.Min(me.LeagueScore, Json.Long(settings, "loseScore", 10));
			long exp = Json.Long(settings, won ? "winExp" : "loseExp", won ? 10 : 3) * Math.Max(1, Json.Int(match, "ENEMY_LEVEL", 1));

			me.Gold += gold + missionGold;
			JsonObject staffMission = Json.Object(match, "STAFF_MISSION");
			me.Record.Remove("STAFF_MISSION_DONE");
			if (won && staffMission != null && MatchService.StaffMissionDone(call, staffMission))
			{
				MatchService.PayStaffMission(me, staffMission, 1);
				// Kept for the ad bonus the result screen may ask for.
				me.Record["STAFF_MISSION_DONE"] = Json.CopyObject(staffMission);
			}
			me.LeagueScore += trophies;
			Member enemyMember = call.State.FindMember(Json.Long(match, "ENEMY_MEMBER_IDX"));
			long matchSn = me.NextSerial();
			int roundTime = Json.Int(analytics, "PlayedRoundTime");
			JsonObject tape = Json.Object(analytics, "ReplayVideoTape");
			string replay = tape != null ? RecordsService.KeepReplay(call, tape) : string.Empty;
			MatchService.AddMatchLog(me, matchSn, Json.Long(match, "ENEMY_MEMBER_IDX"), enemyMember, true, won, trophies, gold, roundTime, replay);
			if (enemyMember != null)
			{
				// Another member loses what the attacker won, gold and score, and gains the score the attacker
				// lost (the seed's opponents keep theirs); the fight goes into its match log, to be revenged.
				enemyMember.Gold -= gold;
				enemyMember.LeagueScore -= trophies;
				if (gold > 0)
				{
					enemyMember.User["GOLD_PROTECT_EXPIRE_TIME"] = GameState.Now + TimeSpan.FromHours(Json.Double(settings, "goldShieldHours", 4)).Ticks;
				}
				MatchService.AddMatchLog(enemyMember, matchSn, me.Idx, me, false, !won, -trophies, gold, roundTime, replay);
			}
			JsonObject levelUp = me.AddExp(exp, call.State);
			me.User["WINNING_STREAK_COUNT"] = won ? Json.Int(me.User, "WINNING_STREAK_COUNT") + 1 : 0;
			me.Data["LOSING_STREAK"] = won ? 0 : Json.Int(me.Data, "LOSING_STREAK") + 1;
			LobbyService.MarkLeagueWeek(call.State, me);
			int streak = Json.Int(me.User, "WINNING_STREAK_COUNT");
			PlayLogs.Add(me, won ? PlayLogs.ChallengerWinMatchTypeCount : PlayLogs.ChallengerLoseMatchTypeCount, 0, 1);
			PlayLogs.Add(me, PlayLogs.GoldAcquireCount, 0, gold);
			PlayLogs.Raise(me, PlayLogs.ChallengerMatchWinStreakCount, 0, streak);
			me.Record.Remove("MATCH");

			JsonObject result = MatchService.MatchResult(exp, gold, levelUp);
			if (won)
			{
				MatchService.WinningBonus(call, me, result);
			}
			long timeBoxId = won ? MatchService.FightBox(call, me) : 0;
			JsonObject answer = CharacterService.UserAnswer(me);
			answer["CHANGE_WEEKIDX"] = false;
			answer["MATCH_RESULT"] = result;
			answer["LOOTED_GOLDS"] = gold;
			if (Json.Has(match, "LUCKY_MISSION"))
			{
				answer["MISSION_LOOTED_GOLDS"] = missionGold;
			}
			answer["ADD_TROPHY_COUNT"] = trophies;
			answer["DIVISION_LEAGUE_SCORE"] = GameDataService.LeagueData(me);
			answer["STAR_POINT_CURRENT"] = me.LeagueScore;
			answer["PLAY_LOG_LIST"] = Json.Copy(PlayLogs.List(me));
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(me.Data, "WEALTH_DATA"));
			answer["RANKING_DATA"] = League.Ranking(call.State, League.Division(me));
			answer["LOSING_STREAK"] = Json.Int(me.Data, "LOSING_STREAK");
			if (me.Data.ContainsKey("TIMEBOX_INFO"))
			{
				// A win brings the winning points of its grade towards the winning reward box.
				JsonObject boxes = Json.Section(me.Data, "TIMEBOX_INFO");
				if (won)
				{
					boxes["winningbox_point"] = Json.Int(boxes, "winningbox_point") + MatchService.GradePoints(settings, analytics);
				}
				answer["TIMEBOX_INFO"] = Json.Copy(boxes);
			}
			answer["GET_TIMEBOX_ID"] = timeBoxId;
			return answer;
		}

		private static bool StaffMissionDone(Call call, JsonObject staffMission)
		{
			return Json.Bool(call.Body, "SUCCESS_STAFF_MISSION") && Json.Long(call.Body, "SUCCESS_STAFF_MISSION_ID") == Json.Long(staffMission, "ID");
		}

		/// <summary>
		/// Pays the staff mission's reward (gold or cash), times the given number; the amount paid.
		/// </summary>
		private static long PayStaffMission(Member me, JsonObject staffMission, long times)
		{
			long reward = Json.Long(staffMission, "reward") * times;
			if (Json.String(staffMission, "rewardType", Member.PriceGold) == Member.PriceCash)
			{
				me.Cash = (int)(me.Cash + reward);
			}
			else
			{
				me.Gold += reward;
			}
			return reward;
		}

		private static JsonObject MissionAdBonus(Call call)
		{
			Member me = call.Boxer;
			JsonObject staffMission = Json.Object(me.Record, "STAFF_MISSION_DONE");
			if (staffMission == null || !MatchService.StaffMissionDone(call, staffMission))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no staff mission done for an ad bonus");
			}
			JsonObject unit = me.UseAdView(Json.Long(call.Body, "AD_ID"));
			me.Record.Remove("STAFF_MISSION_DONE");
			long bonus = MatchService.PayStaffMission(me, staffMission, Math.Max(1, Json.Int(unit, "VALUE", 1)));

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["AD_BONUS_VALUE"] = bonus;
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(me.Data, "WEALTH_DATA"));
			answer["AD_INFO_LIST"] = Json.Copy(Json.List(me.Data, "AD_INFO_LIST"));
			return answer;
		}

		/// <summary>
		/// Whether the player's analytics of the fight (the client's GameResultAttribute) meet the lucky mission.
		/// </summary>
		private static bool LuckyMissionDone(JsonObject mission, JsonObject player)
		{
			if (mission == null || player == null)
			{
				return false;
			}
			switch (Json.String(mission, "type", string.Empty))
			{
			case "Guard":
				return Json.Long(player, "BlockCount") >= Json.Long(mission, "value");
			case "LOCK_JAB":
				return Json.Long(player, "jabHitCount") == 0;
			case "LOCK_HOOK":
				return Json.Long(player, "hookHitCount") == 0;
			case "LOCK_UPPERCUT":
				return Json.Long(player, "uppercutHitCount") == 0;
			default:
				return true;
			}
		}

		/// <summary>
		/// The winning points of a won fight's grade, as the client grades it (GetMatchResultGrade): the opponent
		/// knocked out by round match.gradeRounds SS, S or A gives that grade's number of points, any other win none.
		/// </summary>
		private static int GradePoints(JsonObject settings, JsonObject analytics)
		{
			if (!Json.Bool(Json.Object(analytics, "EnemyAnalytics"), "isKoDown"))
			{
				return 0;
			}
			int round = Json.Int(analytics, "CurrentRoundCount");
			foreach (string grade in new[] { "SS", "S", "A" })
			{
				int points = Json.Int(Json.Object(settings, "gradeRounds"), grade);
				if (round <= points)
				{
					return points;
				}
			}
			return 0;
		}

		/// <summary>
		/// The box a won fight puts into the member's first empty slot (timeBox.fightBoxes: the one of the most
		/// trophies the member's score reaches), opening for its openMinutes; its id, 0 when no slot is empty.
		/// </summary>
		private static long FightBox(Call call, Member me)
		{
			JsonObject best = null;
			foreach (JsonObject box in Json.Objects(Json.List(Json.Section(call.State.Doc, "timeBox"), "fightBoxes")))
			{
				if (Json.Long(box, "trophy") <= me.LeagueScore && (best == null || Json.Long(box, "trophy") > Json.Long(best, "trophy")))
				{
					best = box;
				}
			}
			if (best == null)
			{
				return 0;
			}
			foreach (JsonObject slot in Json.Objects(Json.List(Json.Section(me.Data, "TIMEBOX_INFO"), "slot_list")))
			{
				if (Json.Long(slot, "box_id") == 0)
				{
					slot["box_id"] = Json.Long(best, "boxId");
					slot["box_state"] = 0;
					slot["box_time"] = GameState.Now + TimeSpan.FromMinutes(Json.Double(best, "openMinutes")).Ticks;
					slot["ad_box"] = false;
					return Json.Long(best, "boxId");
				}
			}
			return 0;
		}

		/// <summary>
		/// A won fight's winning bonus, while the member has bonus wins left (USER_DATA WINNING_BONUS_COUNT): one
		/// reward of match.winningBonus drawn by its weight and given, the table it came from with it.
		/// </summary>
		private static void WinningBonus(Call call, Member me, JsonObject result)
		{
			JsonObject bonus = Json.Object(MatchService.Settings(call), "winningBonus");
			int left = Json.Int(me.User, "WINNING_BONUS_COUNT");
			JsonArray rewards = Json.Array(bonus, "rewards");
			if (left <= 0 || rewards == null || rewards.Count == 0)
			{
				return;
			}
			JsonObject drawn = Rewards.Draw(rewards);
			me.User["WINNING_BONUS_COUNT"] = left - 1;
			result["WINNING_BONUS_REWARD"] = Rewards.Give(me, Json.String(drawn, "TYPE", string.Empty), Json.Long(drawn, "ID"), Json.Long(drawn, "VALUE"));
			result["WINNING_BONUS_REWARD_TABLE"] = Json.Copy(rewards);
			result["WINNING_BONUS_ROOT_ID"] = Json.Int(bonus, "rootId");
			result["WINNING_BONUS_GROUP"] = Json.Int(bonus, "group");
		}

		/// <summary>
		/// The client's MatchResult: the experience and gold the fight gave, with LEVELUP_RESULT; no level-up
		/// rewards beyond that, no winning bonus (WinningBonus adds it).
		/// </summary>
		public static JsonObject MatchResult(long exp, long gold, JsonObject levelUp)
		{
			JsonObject result = Json.NewObject();
			result["ACQUIRE_EXP"] = exp;
			result["ACQUIRE_GOLD"] = gold;
			result["LEVELUP_RESULT"] = levelUp;
			result["LEVELUP_REWARD"] = new JsonArray();
			result["WINNING_BONUS_REWARD"] = null;
			return result;
		}

		//--------------------------------------------------------------
		// Arcade (story) fight
		//--------------------------------------------------------------
		private static JsonObject ArcadeNpc(Call call, long npcId)
		{
			JsonObject npc = Json.Find(Json.Array(Json.Section(call.State.Doc, "arcade"), "npcs"), "NpcID", npcId);
			if (npc == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no arcade opponent " + npcId);
			}
			return npc;
		}

		private static JsonObject ArcadeStart(Call call)
		{
			Member me = call.Boxer;
			long npcId = Json.Long(call.Body, "NPC_ID");
			JsonObject npc = MatchService.ArcadeNpc(call, npcId);
			int missionLevel = Json.Int(call.Body, "MISSION_LEVEL");
			MatchService.PayAp(me, Json.Long(npc, "apCost"));

			JsonObject match = Json.NewObject();
			match["STATE"] = "arcade";
			match["NPC_ID"] = npcId;
			match["MISSION_LEVEL"] = missionLevel;
			match["ENEMY_MEMBER_IDX"] = npcId;
			match["ENEMY_NAME"] = Json.String(npc, "name", string.Empty);
			match["ENEMY_LEVEL"] = Json.Int(npc, "level", 1);
			me.Record["MATCH"] = match;
			return CharacterService.UserAnswer(me);
		}

		private static JsonObject ArcadeResult(Call call)
		{
			Member me = call.Boxer;
			JsonObject match = Json.Object(me.Record, "MATCH");
			JsonObject analytics = Json.Object(call.Body, "MATCH_ANALYTICS");
			if (match == null || Json.String(match, "STATE") != "arcade" || analytics == null || Json.Long(analytics, "NpcID") != Json.Long(match, "NPC_ID"))
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no arcade fight with that opponent started");
			}
			JsonObject npc = MatchService.ArcadeNpc(call, Json.Long(match, "NPC_ID"));
			bool won = MatchService.PlayerWon(call, analytics);
			long gold = won ? Json.Long(npc, "gold") : 0;
			long exp = won ? Json.Long(npc, "exp") : Json.Long(npc, "exp") / 3;
			me.Gold += gold;
			JsonObject levelUp = me.AddExp(exp, call.State);
			PlayLogs.Add(me, won ? PlayLogs.ArcadeWinCount : PlayLogs.ArcadeLoseCount, Json.Long(match, "NPC_ID"), 1);
			if (won)
			{
				PlayLogs.Raise(me, PlayLogs.ArcadeWinHighLevelNpc, Json.Long(match, "NPC_ID"), MatchService.GradeIndex(call, analytics));
			}
			PlayLogs.Add(me, PlayLogs.GoldAcquireCount, 0, gold);
			me.Record.Remove("MATCH");

			JsonObject answer = Json.NewObject();
			answer["MATCH_RESULT"] = MatchService.MatchResult(exp, gold, levelUp);
			if (won)
			{
				JsonArray progress = Json.List(me.Data, "ARCADE_PROGRESS");
				long npcId = Json.Long(match, "NPC_ID");
				int level = Math.Max(Json.Int(match, "MISSION_LEVEL"), Json.Int(analytics, "PlayedMissionLevel"));
				JsonObject clear = Json.Find(progress, "NPC_ID", npcId);
				if (clear == null)
				{
					clear = Json.NewObject();
					clear["NPC_ID"] = npcId;
					clear["mission_clear_level"] = 0;
					// The client reads the list from the largest key down.
					progress.Insert(0, clear);
				}
				clear["mission_clear_level"] = Math.Max(Json.Int(clear, "mission_clear_level"), level);
				answer["CLEAR_NPC"] = Json.CopyObject(clear);
			}
			answer["PLAY_LOG_LIST"] = Json.Copy(PlayLogs.List(me));
			answer["USER_DATA"] = CharacterService.UserAnswer(me)["USER_DATA"].DeepClone();
			return answer;
		}

		/// <summary>
		/// A story win's grade as the client grades it, by its index in the client's MatchResultGradeTable (1 B, 2 A, 3 S,
		/// 4 SS): a win by knock-out within the seed's arcade gradeRounds (SS, S, A) is graded by its round, any other B.
		/// </summary>
		private static long GradeIndex(Call call, JsonObject analytics)
		{
			int round = Json.Int(analytics, "CurrentRoundCount");
			JsonArray rounds = Json.Array(Json.Section(call.State.Doc, "arcade"), "gradeRounds");
			if (Json.Bool(Json.Object(analytics, "EnemyAnalytics") ?? Json.NewObject(), "isKoDown"))
			{
				for (int i = 0; i < rounds.Count; i++)
				{
					if (round <= (int)rounds[i])
					{
						return 4 - i;
					}
				}
			}
			return 1;
		}

		private static JsonObject Profile(Call call)
		{
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			Member member = call.State.FindMember(target);
			JsonObject profile = null;
			if (member != null && member.HasCharacter)
			{
				profile = MatchService.ProfileOf(member);
			}
			else
			{
				JsonObject opponent = Json.Find(Json.Array(call.State.Doc, "opponents"), "MemberIdx", target);
				profile = opponent == null ? null : Json.CopyObject(opponent);
			}
			if (profile == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no member " + target);
			}
			profile.Remove("Gold");
			JsonObject answer = Json.NewObject();
			JsonObject picked = Json.NewObject();
			picked["userprofiledata"] = profile;
			picked["playlog"] = member != null ? Json.Copy(PlayLogs.List(member)) : new JsonArray();
			answer["PICKED_NPC_DATA"] = picked;
			return answer;
		}

		/// <summary>
		/// A fight in a member's match log (the client's MatchLogItem), the other side named by its member
		/// record or, for a seed opponent, by nothing more than its number.
		/// </summary>
		private static void AddMatchLog(Member owner, long matchSn, long otherIdx, Member other, bool attacker, bool win, long score, long gold, int roundTime, string replay)
		{
			JsonObject item = Json.NewObject();
			item["MATCH_SN"] = matchSn;
			item["TARGET_MEMBER_IDX"] = otherIdx;
			item["MATCH_DATE"] = GameState.Now;
			item["IS_ATTACKER"] = attacker;
			item["WIN"] = win;
			item["LEADER_SCORE"] = score;
			item["LOOTED_GOLD"] = gold;
			item["PLAYED_ROUND_TIME"] = roundTime;
			item["IS_REPORTED"] = false;
			item["IS_REVENGED"] = false;
			item["MEMBER_NAME"] = other != null ? other.UserName : string.Empty;
			item["COUNTRY"] = other != null ? Json.String(other.User, "COUNTRY", string.Empty) : string.Empty;
			item["PROFILE_IMG_URL"] = other != null ? Json.String(other.User, "PROFILE_IMG_URL", string.Empty) : string.Empty;
			item["REPLAY_URL"] = replay;
			JsonArray log = Json.List(owner.Record, "MATCH_LOG");
			log.Insert(0, item);
			while (log.Count > MatchService.MaxMatchLog)
			{
				log.RemoveAt(log.Count - 1);
			}
		}

		private static JsonObject MatchLog(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["MATCH_LOG_DATA"] = Json.Copy(Json.List(call.Member.Record, "MATCH_LOG"));
			return answer;
		}
	}
}
