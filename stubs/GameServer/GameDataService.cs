// Stands in for the game's server: the member's game data, which the client's GameService.LoadGameData turns into
// the Intent its managers start from.
//   Game/requestGameData -> SERVER_TIME and every key below: the member's own sections as its state holds them
//     (a section it lacks goes out empty; the optional ones only when it has them), the level table and
//     resources of the seed, the league ranking of the member's division, LAST_LOGIN_TERM from its logins; USER_DATA
//     with the day's reports left (RecordsService.ReportsToday) and the day's ranker match points.
//   UserData/DownloadUserData, CheatLog/DownloadGameData -> USER_DATA, WEALTH_DATA (and PLAYER_STAT as TRAINING_DATA)
//   CheatLog/WriteMemoryCheat MSG_LIST -> kept in the member's record
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class GameDataService
	{
		/// <summary>
		/// The member's sections that go out as they are, with what an absent one is: an object ({}), a list
		/// ([]), a number (0) or false.
		/// </summary>
		private static readonly Dictionary<string, string> Sections = new Dictionary<string, string>
		{
			{ "USER_DATA", "{}" },
			{ "WEALTH_DATA", "{}" },
			{ "PLAYER_STAT", "{}" },
			{ "PURCHASED_SKILLS", "[]" },
			{ "SKILL_SLOTS", "[]" },
			{ "FACE_INFO_LIST", "[]" },
			{ "CRM_LIST", "[]" },
			{ "USER_INVENTORY", "[]" },
			{ "GEAR_LIST", "[]" },
			{ "PURCHASED_GEARS", "[]" },
			{ "EQUIPPED_COSTUMES", "[]" },
			{ "EQUIPPED_GEAR_SLOT", "[]" },
			{ "SUBSCRIPTION_STATUS", "0" },
			{ "PURCHASEINFO_LIST", "[]" },
			{ "IS_LOGIN_RESTORE", "false" },
			{ "ACHIEVEMENTS", "[]" },
			{ "BLINDMATCH_ON", "false" },
			{ "TUTORIAL_LIST", "[]" },
			{ "INDICATOR_LIST", "[]" },
			{ "SUBSCRIPTION_INFO", "[]" },
			{ "LOSING_STREAK", "0" },
			{ "ARCADE_PROGRESS", "[]" },
			{ "DISABLE_GEAR_MODIFY", "false" },
			{ "UNEXPECTEDPOPUP_DATA_LIST", "[]" },
			{ "SHOW_UNEXPECTEDPOPUP_STATUS", "[]" },
			{ "USER_UNEXPECTEDPOPUP_STATUS", "[]" },
		};

		/// <summary>
		/// The member's sections that go out only when its state has them (their readers do without).
		/// </summary>
		private static readonly string[] OptionalSections =
		{
			"CURRENT_INDICATOR_STATE", "PLAY_LOG_LIST", "COACH_LIST", "COACH_STATUS_LIST", "FRIEND_LIST", "SOCIAL_FRIEND_LIST",
			"VIP_INFO_LIST", "AD_INFO_LIST", "PROMOTERMATCH_INFO", "GROUPMATCHINFO",
			"GACHA_TICKET_LIST",
		};

		public static void Register(Routes routes)
		{
			routes.Post("Game/requestGameData", GameDataService.GameData);
			routes.Post("UserData/DownloadUserData", GameDataService.UserData);
			routes.Post("CheatLog/DownloadGameData", GameDataService.DownloadGameData);
			routes.Post("CheatLog/WriteMemoryCheat", GameDataService.WriteMemoryCheat, changes: true);
		}

		private static JsonObject GameData(Call call)
		{
			Member member = call.Member;
			JsonObject data = member.Data;
			RecordsService.ReportsToday(call.State, member);
			if (member.HasCharacter)
			{
				RecordsRankerMatch.Points(call, member);
			}
			JsonObject answer = Json.NewObject();
			answer["SERVER_TIME"] = GameState.Now;
			foreach (KeyValuePair<string, string> section in GameDataService.Sections)
			{
				JsonNode value = Json.Get(data, section.Key);
				answer[section.Key] = value != null ? Json.Copy(value) : JsonNode.Parse(section.Value);
			}
			JsonObject user = (JsonObject)answer["USER_DATA"];
			user["MEMBER_IDX"] = member.Idx;

			// Present only when the member's state has them.
			foreach (string key in GameDataService.OptionalSections)
			{
				JsonNode value = Json.Get(data, key);
				if (value != null)
				{
					answer[key] = Json.Copy(value);
				}
			}
			JsonNode clanLevels = Json.Get(call.State.Doc, "clanLevels");
			if (clanLevels != null)
			{
				answer["CLAN_LEVEL_TABLE"] = Json.Copy(clanLevels);
			}

			SocialService.GameData(call, answer);
			GachaService.GameData(call, answer);
			FriendService.GameData(call, answer);
			answer["LEVEL_TABLE"] = GameDataService.LevelTable(call);
			answer["RESOURCE_LIST"] = GameDataService.ResourceList(call);
			answer["PLAYER_LEAGUE_DATA"] = GameDataService.LeagueData(member);
			answer["DIVISION_RANKING"] = member.HasCharacter ? League.Ranking(call.State, League.Division(member)) : new JsonArray();
			answer["LAST_LOGIN_TERM"] = Json.Int(member.Record, "LAST_LOGIN_TERM");
			return answer;
		}

		/// <summary>
		/// The seed's level table ({level, requireExp, maxAp}) as LevelData reads it: [{LEVEL, REQUIRE_EXP, MAX_AP}].
		/// </summary>
		private static JsonArray LevelTable(Call call)
		{
			JsonArray table = new JsonArray();
			foreach (JsonObject level in Json.Objects(call.State.Levels))
			{
				JsonObject row = Json.NewObject();
				row["LEVEL"] = Json.Int(level, "level");
				row["REQUIRE_EXP"] = Json.Long(level, "requireExp");
				row["MAX_AP"] = Json.Long(level, "maxAp");
				table.Add(row);
			}
			return table;
		}

		/// <summary>
		/// The seed's resources ({key: value}, "{base}" this server) as [{ITEM_KEY, ITEM_VALUE}] (ResourceItem).
		/// </summary>
		private static JsonArray ResourceList(Call call)
		{
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> pair in Json.Section(call.State.Doc, "resources"))
			{
				JsonObject item = Json.NewObject();
				item["ITEM_KEY"] = pair.Key;
				item["ITEM_VALUE"] = GameState.WithBase(pair.Value == null ? string.Empty : pair.Value.ToString(), call.BaseUrl);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// The member's league standing (DivisionRankingItem: DIVISION, SCORE, GloveSn of the main glove).
		/// </summary>
		public static JsonObject LeagueData(Member member)
		{
			JsonObject league = Json.CopyObject(member.League);
			league["DIVISION"] = League.Division(member);
			league["SCORE"] = member.LeagueScore;
			JsonObject mainSlot = null;
			foreach (JsonObject slot in Json.Objects(Json.Array(member.Data, "EQUIPPED_GEAR_SLOT")))
			{
				if (Json.Bool(slot, "MAIN_SLOT"))
				{
					mainSlot = slot;
				}
			}
			league["GloveSn"] = mainSlot != null ? Json.Long(mainSlot, "GLOVE_SN") : 0;
			return league;
		}

		private static JsonObject UserData(Call call)
		{
			JsonObject answer = Json.NewObject();
			JsonObject user = Json.CopyObject(call.Member.User);
			user["MEMBER_IDX"] = call.Member.Idx;
			answer["USER_DATA"] = user;
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(call.Member.Data, "WEALTH_DATA"));
			return answer;
		}

		private static JsonObject DownloadGameData(Call call)
		{
			JsonObject answer = GameDataService.UserData(call);
			answer["TRAINING_DATA"] = Json.CopyObject(Json.Object(call.Member.Data, "PLAYER_STAT"));
			return answer;
		}

		private static JsonObject WriteMemoryCheat(Call call)
		{
			JsonArray log = Json.List(call.Member.Record, "CHEAT_LOG");
			JsonObject entry = Json.NewObject();
			entry["TIME"] = GameState.Now;
			entry["MSG_LIST"] = Json.Copy(Json.Get(call.Body, "MSG_LIST")) ?? new JsonArray();
			log.Add(entry);
			return Json.NewObject();
		}
	}
}
