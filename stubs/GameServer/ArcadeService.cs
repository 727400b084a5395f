// Stands in for the game's server: the story (arcade) rewards besides the fight itself (MatchService).
//   ArcadeMatch/RequestArcadeReward NPC_ID -> USER_DATA: the reward for sharing a story win (the seed's
//     arcade.shareReward, a {TYPE, ID, VALUE} reward), once for each NPC the member has beaten (ARCADE_PROGRESS);
//     the NPCs so rewarded are kept in the member's data (ARCADE_SHARE_REWARDED). A share of an NPC rewarded already
//     gives nothing and answers without USER_DATA (the client then just hides its share button).
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ArcadeService
	{
		public static void Register(Routes routes)
		{
			routes.Post("ArcadeMatch/RequestArcadeReward", ArcadeService.ShareReward, changes: true);
		}

		private static JsonObject ShareReward(Call call)
		{
			Member me = call.Boxer;
			long npcId = Json.Long(call.Body, "NPC_ID");
			if (Json.Find(Json.List(me.Data, "ARCADE_PROGRESS"), "NPC_ID", npcId) == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "arcade opponent " + npcId + " not beaten");
			}
			JsonArray rewarded = Json.List(me.Data, "ARCADE_SHARE_REWARDED");
			foreach (JsonNode id in rewarded)
			{
				if (Json.Long(id) == npcId)
				{
					return Json.NewObject();
				}
			}
			JsonObject reward = Json.Object(Json.Section(call.State.Doc, "arcade"), "shareReward");
			if (reward != null)
			{
				Rewards.Give(me, Json.String(reward, "TYPE", string.Empty), Json.Long(reward, "ID"), Json.Long(reward, "VALUE"));
			}
			rewarded.Add(npcId);
			return CharacterService.UserAnswer(me);
		}
	}
}
