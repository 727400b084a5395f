// Stands in for the game's server: the clan wars ("ClanWar/<action>", the client's ClanService). The seed's clan.war
// {start, seconds, maxAttackCount, winPoint, attackSpiritGold, drinks} runs one war after another, each its seconds long
// from start (its number No, its StartDate and EndDate, as Clan/RequestRefreshClanInfo's CLAN_WAR_INFO tells a member).
// A clan in no war of the war running now is matched when it is first asked for (WARS, a new WarIdx from nextWarIdx):
// against the clan nearest in ClanPoint that is in no war yet, else the one nearest of all (which then defends in two
// wars); the wars of an earlier number are gone, so each war's attacks come again. Each member of the two clans is a
// stage (ClanWarStageInfo: its clan, its place in the clan's members, its attacks of the war out of maxAttackCount);
// the war keeps the attacks by member (ATTACKS), whom each member attacked (TARGETS) and the battle logs (LOGS), and a
// member's attack started in its record's CLAN_WAR_MATCH.
//   ClanWar/RequestClanWarInfo WAR_IDX, CLAN_IDX -> IS_WAR_END, CLAN_WAR_INFO, STAGE_LIST_1, STAGE_LIST_2,
//     ATTACK_TARGET_LIST (the member's), INVENTORY_1, INVENTORY_2, BATTLE_LOG_LIST
//   ClanWar/RequestClanWarStageList WAR_IDX, CLAN_IDX -> STAGE_LIST (that clan's)
//   ClanWar/RequestTargetUserInfo WAR_IDX, CLAN_IDX, TARGET_MEMBER_IDX -> PICKED_NPC_DATA (the defender as an
//     opponent, with its ClanIdx)
//   ClanWar/requestGameStart WAR_IDX, CLAN_IDX (the member's), TARGET_CLAN_IDX, TARGET_MEMBER_IDX -> MATCH_IDX,
//     REWARD_INFO (the member's spirit gold after the attack's attackSpiritGold), USER_DATA: one of its attacks
//   ClanWar/requestGameResult WAR_IDX, CLAN_IDX (the target's), TARGET_MEMBER_IDX, MATCH_IDX, MATCH_ANALYTICS{Winner} ->
//     MATCH_RESULT, STAGE_INFO (the target's), ACQUIRE_WIN_POINT (a win's winPoint, added to the clan's points and
//     season points), BATTLE_LOG_INFO, PLAY_LOG_LIST
//   Gameitem/ConsumeClanitem GOODS_TYPE -> CONSUME_RESULT: one of the recovery drinks of the member's clan (the
//     seed's drinks by clan, the INVENTORY_1/2 answered) used, false when none is left
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ClanWarService
	{
		public static void Register(Routes routes)
		{
			routes.Post("ClanWar/RequestClanWarInfo", ClanWarService.Info);
			routes.Post("ClanWar/RequestClanWarStageList", ClanWarService.StageList);
			routes.Post("ClanWar/RequestTargetUserInfo", ClanWarService.TargetUserInfo);
			routes.Post("ClanWar/requestGameStart", ClanWarService.GameStart, changes: true);
			routes.Post("ClanWar/requestGameResult", ClanWarService.GameResult, changes: true);
			routes.Post("Gameitem/ConsumeClanitem", ClanWarService.ConsumeDrink, changes: true);
		}

		private static JsonObject Seed(GameState state)
		{
			return Json.Object(Json.Section(state.Doc, "clan"), "war");
		}

		/// <summary>
		/// The number of the war running now (1 the first from start).
		/// </summary>
		private static int Number(JsonObject settings)
		{
			return (int)Math.Floor((DateTime.UtcNow - ClanWarService.Start(settings, 1)).TotalSeconds / Json.Double(settings, "seconds")) + 1;
		}

		private static DateTime Start(JsonObject settings, int number)
		{
			DateTime start = DateTime.Parse(Json.String(settings, "start"), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
			return start.AddSeconds((number - 1) * Json.Double(settings, "seconds"));
		}

		/// <summary>
		/// The wars running now; those of an earlier number, or of a clan that is gone, are dropped.
		/// </summary>
		private static JsonArray Wars(GameState state, JsonObject settings)
		{
			JsonArray wars = Json.List(settings, "WARS");
			int number = ClanWarService.Number(settings);
			for (int i = wars.Count - 1; i >= 0; i--)
			{
				JsonObject war = wars[i].AsObject();
				if (Json.Int(war, "No") != number || ClanService.Find(state, Json.Long(war, "ClanIdx1")) == null || ClanService.Find(state, Json.Long(war, "ClanIdx2")) == null)
				{
					wars.RemoveAt(i);
				}
			}
			return wars;
		}

		/// <summary>
		/// The war the clan takes part in now, matched when it has none; null without a seed war or another clan.
		/// </summary>
		public static JsonObject Current(GameState state, long clanIdx)
		{
			JsonObject settings = ClanWarService.Seed(state);
			JsonObject clan = ClanService.Find(state, clanIdx);
			if (settings == null || clan == null)
			{
				return null;
			}
			JsonArray wars = ClanWarService.Wars(state, settings);
			foreach (JsonObject war in Json.Objects(wars))
			{
				if (ClanWarService.InWar(war, clanIdx))
				{
					return war;
				}
			}
			JsonObject rival = null;
			bool rivalFree = false;
			foreach (JsonObject other in Json.Objects(ClanService.Clans(state)))
			{
				long otherIdx = Json.Long(other, "ClanIdx");
				if (otherIdx == clanIdx)
				{
					continue;
				}
				bool free = true;
				foreach (JsonObject war in Json.Objects(wars))
				{
					free &= !ClanWarService.InWar(war, otherIdx);
				}
				long distance = Math.Abs(Json.Long(other, "ClanPoint") - Json.Long(clan, "ClanPoint"));
				if (rival == null || (free && !rivalFree) || (free == rivalFree && distance < Math.Abs(Json.Long(rival, "ClanPoint") - Json.Long(clan, "ClanPoint"))))
				{
					rival = other;
					rivalFree = free;
				}
			}
			if (rival == null)
			{
				return null;
			}
			JsonObject match = Json.NewObject();
			match["WarIdx"] = Json.Long(settings, "nextWarIdx", 1);
			match["No"] = ClanWarService.Number(settings);
			match["ClanIdx1"] = clanIdx;
			match["ClanIdx2"] = Json.Long(rival, "ClanIdx");
			settings["nextWarIdx"] = Json.Long(match, "WarIdx") + 1;
			wars.Add(match);
			return match;
		}

		private static JsonObject War(Call call)
		{
			JsonObject war = Json.Find(ClanWarService.Wars(call.State, ClanWarService.Seed(call.State)), "WarIdx", Json.Long(call.Body, "WAR_IDX"));
			if (war == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no clan war " + Json.Long(call.Body, "WAR_IDX"));
			}
			return war;
		}

		private static bool InWar(JsonObject war, long clanIdx)
		{
			return clanIdx > 0 && (Json.Long(war, "ClanIdx1") == clanIdx || Json.Long(war, "ClanIdx2") == clanIdx);
		}

		/// <summary>
		/// The war of the clan as the client's ClanWarInfo, or null for a clan at peace.
		/// </summary>
		public static JsonObject WarInfo(GameState state, long clanIdx)
		{
			JsonObject war = ClanWarService.Current(state, clanIdx);
			return war == null ? null : ClanWarService.Info(state, war);
		}

		private static JsonObject Info(GameState state, JsonObject war)
		{
			JsonObject info = Json.NewObject();
			info["WarIdx"] = Json.Long(war, "WarIdx");
			info["ClanIdx1"] = Json.Long(war, "ClanIdx1");
			info["ClanIdx2"] = Json.Long(war, "ClanIdx2");
			info["StartDate"] = ClanWarService.Start(ClanWarService.Seed(state), Json.Int(war, "No")).Ticks;
			info["EndDate"] = ClanWarService.Start(ClanWarService.Seed(state), Json.Int(war, "No") + 1).Ticks;
			return info;
		}

		/// <summary>
		/// The stages of a clan of the war: its members in order.
		/// </summary>
		private static JsonArray Stages(Call call, JsonObject war, long clanIdx)
		{
			JsonObject clan = ClanService.Find(call.State, clanIdx);
			if (clan == null || !ClanWarService.InWar(war, clanIdx))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "clan " + clanIdx + " is not in the war");
			}
			JsonArray stages = new JsonArray();
			foreach (JsonObject member in Json.Objects(Json.List(clan, "MEMBERS")))
			{
				long memberIdx = Json.Long(member, "MemberIdx");
				JsonObject stage = Json.NewObject();
				stage["ClanIdx"] = clanIdx;
				stage["MemberIdx"] = memberIdx;
				stage["OrderNo"] = stages.Count + 1;
				stage["AttackCount"] = Json.Int(Json.Section(war, "ATTACKS"), memberIdx.ToString());
				stage["MaxAttackCount"] = Json.Int(ClanWarService.Seed(call.State), "maxAttackCount", 3);
				stages.Add(stage);
			}
			return stages;
		}

		private static JsonObject Stage(Call call, JsonObject war, long clanIdx, long memberIdx)
		{
			JsonObject stage = Json.Find(ClanWarService.Stages(call, war, clanIdx), "MemberIdx", memberIdx);
			if (stage == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no stage of member " + memberIdx + " in clan " + clanIdx);
			}
			return stage;
		}

		private static JsonObject Inventory(JsonObject settings, long clanIdx)
		{
			JsonObject inventory = Json.NewObject();
			inventory["ClanIdx"] = clanIdx;
			inventory["OffenceRecoveryDrink"] = Json.Int(Json.Section(settings, "drinks"), clanIdx.ToString());
			return inventory;
		}

		private static JsonObject ConsumeDrink(Call call)
		{
			JsonObject drinks = Json.Section(ClanWarService.Seed(call.State), "drinks");
			string clan = Json.Long(call.Boxer.User, "CLAN_IDX").ToString();
			int left = Json.Int(drinks, clan);
			if (left > 0)
			{
				drinks[clan] = left - 1;
			}
			JsonObject answer = Json.NewObject();
			answer["CONSUME_RESULT"] = left > 0;
			return answer;
		}

		private static JsonObject Info(Call call)
		{
			JsonObject war = ClanWarService.War(call);
			JsonObject answer = Json.NewObject();
			answer["IS_WAR_END"] = false;
			answer["CLAN_WAR_INFO"] = ClanWarService.Info(call.State, war);
			answer["STAGE_LIST_1"] = ClanWarService.Stages(call, war, Json.Long(war, "ClanIdx1"));
			answer["STAGE_LIST_2"] = ClanWarService.Stages(call, war, Json.Long(war, "ClanIdx2"));
			answer["ATTACK_TARGET_LIST"] = Json.Copy(Json.List(Json.Section(war, "TARGETS"), call.Boxer.Idx.ToString()));
			answer["INVENTORY_1"] = ClanWarService.Inventory(ClanWarService.Seed(call.State), Json.Long(war, "ClanIdx1"));
			answer["INVENTORY_2"] = ClanWarService.Inventory(ClanWarService.Seed(call.State), Json.Long(war, "ClanIdx2"));
			answer["BATTLE_LOG_LIST"] = Json.Copy(Json.List(war, "LOGS"));
			return answer;
		}

		private static JsonObject StageList(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["STAGE_LIST"] = ClanWarService.Stages(call, ClanWarService.War(call), Json.Long(call.Body, "CLAN_IDX"));
			return answer;
		}

		/// <summary>
		/// The defender of a stage as an opponent.
		/// </summary>
		private static JsonObject Defender(Call call, JsonObject war, long clanIdx, long memberIdx)
		{
			ClanWarService.Stage(call, war, clanIdx, memberIdx);
			JsonObject profile = RecordsService.Opponent(call, memberIdx);
			if (profile == null || clanIdx == Json.Long(call.Boxer.User, "CLAN_IDX"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "member " + memberIdx + " can't be fought");
			}
			profile["ClanIdx"] = clanIdx;
			return profile;
		}

		private static JsonObject TargetUserInfo(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["PICKED_NPC_DATA"] = ClanWarService.Defender(call, ClanWarService.War(call), Json.Long(call.Body, "CLAN_IDX"), Json.Long(call.Body, "TARGET_MEMBER_IDX"));
			return answer;
		}

		private static JsonObject GameStart(Call call)
		{
			Member me = call.Boxer;
			JsonObject war = ClanWarService.War(call);
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			ClanWarService.Defender(call, war, Json.Long(call.Body, "TARGET_CLAN_IDX"), target);
			JsonObject mine = ClanWarService.Stage(call, war, Json.Long(me.User, "CLAN_IDX"), me.Idx);
			if (Json.Int(mine, "AttackCount") >= Json.Int(mine, "MaxAttackCount"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no attack left in the war");
			}
			Json.Section(war, "ATTACKS")[me.Idx.ToString()] = Json.Int(mine, "AttackCount") + 1;
			JsonArray targets = Json.List(Json.Section(war, "TARGETS"), me.Idx.ToString());
			bool known = false;
			foreach (JsonNode node in targets)
			{
				known |= Json.Long(node) == target;
			}
			if (!known)
			{
				targets.Add(target);
			}
			long spiritGold = Json.Long(me.User, "SPIRIT_GOLD") + Json.Long(ClanWarService.Seed(call.State), "attackSpiritGold");
			me.User["SPIRIT_GOLD"] = spiritGold;
			JsonObject match = Json.NewObject();
			match["MATCH_IDX"] = me.NextSerial();
			match["TARGET_CLAN_IDX"] = Json.Long(call.Body, "TARGET_CLAN_IDX");
			match["TARGET_MEMBER_IDX"] = target;
			me.Record["CLAN_WAR_MATCH"] = match;
			JsonObject answer = CharacterService.UserAnswer(me);
			answer["MATCH_IDX"] = Json.Long(match, "MATCH_IDX");
			answer["REWARD_INFO"] = new JsonObject { ["TYPE"] = "K", ["ID"] = 0, ["VALUE"] = spiritGold };
			return answer;
		}

		private static JsonObject GameResult(Call call)
		{
			Member me = call.Boxer;
			JsonObject war = ClanWarService.War(call);
			JsonObject match = Json.Object(me.Record, "CLAN_WAR_MATCH");
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			if (match == null || Json.Long(match, "MATCH_IDX") != Json.Long(call.Body, "MATCH_IDX") || Json.Long(match, "TARGET_MEMBER_IDX") != target)
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no clan war fight started with " + target);
			}
			bool won = MatchService.PlayerWon(call, Json.Object(call.Body, "MATCH_ANALYTICS"));
			me.Record.Remove("CLAN_WAR_MATCH");
			long winPoint = won ? Json.Long(ClanWarService.Seed(call.State), "winPoint") : 0;
			JsonObject clan = ClanService.Find(call.State, Json.Long(me.User, "CLAN_IDX"));
			clan["ClanPoint"] = Json.Long(clan, "ClanPoint") + winPoint;
			ClanService.AddSeasonPoint(call.State, clan, winPoint);
			JsonObject log = Json.NewObject();
			log["AttackerMemberName"] = me.UserName;
			log["TargetMemberName"] = Json.String(RecordsService.Opponent(call, target), "UserName", string.Empty);
			log["IsWin"] = won;
			Json.List(war, "LOGS").Add(log);
			JsonObject answer = CharacterService.UserAnswer(me);
			answer["MATCH_RESULT"] = MatchService.MatchResult(0, 0, null);
			answer["STAGE_INFO"] = Json.CopyObject(ClanWarService.Stage(call, war, Json.Long(match, "TARGET_CLAN_IDX"), target));
			answer["ACQUIRE_WIN_POINT"] = winPoint;
			answer["BATTLE_LOG_INFO"] = Json.CopyObject(log);
			answer["PLAY_LOG_LIST"] = Json.Copy(PlayLogs.List(me));
			return answer;
		}
	}
}
