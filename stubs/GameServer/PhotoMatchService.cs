// Stands in for the game's server: the photo match, a bout both boxers' AIs fight while the player watches.
//   BaseMatch/requestMatchPlayerData -> PICKED_NPC_DATA: the opponent, a boxer the server picks at random from
//     the seed's opponents and the other members with a character (MatchUserProfile); it is kept as the
//     member's match (STATE "photo").
//   BaseMatch/requestGameResult MATCH_ANALYTICS{Winner}, USER_BATTLE_POINT, NPC_BATTLE_POINT -> (the result alone):
//     the photo match must be the member's match; it ends it and counts it (PHOTO_MATCH_COUNT, which the photo
//     share's achievement asks). A photo match wins and loses nothing.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class PhotoMatchService
	{
		private static readonly Random random = new Random();

		public static void Register(Routes routes)
		{
			routes.Post("BaseMatch/requestMatchPlayerData", PhotoMatchService.MatchPlayerData, changes: true);
			routes.Post("BaseMatch/requestGameResult", PhotoMatchService.GameResult, changes: true);
		}

		private static JsonObject MatchPlayerData(Call call)
		{
			Member me = call.Boxer;
			List<JsonObject> candidates = MatchService.Candidates(call, me);
			if (candidates.Count == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no boxer for a photo match");
			}
			JsonObject picked;
			lock (PhotoMatchService.random)
			{
				picked = candidates[PhotoMatchService.random.Next(candidates.Count)];
			}

			JsonObject match = Json.NewObject();
			match["STATE"] = "photo";
			match["ENEMY_MEMBER_IDX"] = Json.Long(picked, "MemberIdx");
			match["ENEMY_NAME"] = Json.String(picked, "UserName", string.Empty);
			me.Record["MATCH"] = match;

			JsonObject answer = Json.NewObject();
			answer["PICKED_NPC_DATA"] = picked;
			return answer;
		}

		private static JsonObject GameResult(Call call)
		{
			Member me = call.Boxer;
			JsonObject match = Json.Object(me.Record, "MATCH");
			if (match == null || Json.String(match, "STATE") != "photo" || Json.Object(call.Body, "MATCH_ANALYTICS") == null)
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no photo match started");
			}
			me.Record.Remove("MATCH");
			me.Data["PHOTO_MATCH_COUNT"] = Json.Long(me.Data, "PHOTO_MATCH_COUNT") + 1;
			return Json.NewObject();
		}
	}
}
