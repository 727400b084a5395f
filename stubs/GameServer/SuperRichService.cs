// Stands in for the game's server: the luxuries (super rich items) a member buys with S-coins (WEALTH_DATA S_COIN)
// and sets up (house, vehicle, staff), and the reward for sharing one just bought. The seed's superRich: items
// [{id, category (HOUSE, VEHICLE, STAFF), price}], dummies (the ids a member without luxuries shows, free to set
// up), shareReward {TYPE, ID, VALUE}. The member keeps SUPERRICH_INFO [{id, update_date}] and SUPERRICH_SLOT (what
// LobbyService answers on entering the lobby).
//   SuperRich/RequestButSuperRichItem BUY_ITEMID -> SUPERRICH_INFO, USER_DATA, WEALTH_DATA: the price paid in
//     S-coins (a dummy is free); refused for an item the seed doesn't sell or the member owns.
//   SuperRich/RequestEquipSuperRichItem EQUIP_HOUSE_ID, EQUIP_VEHICLE_ID, EQUIP_STAFF_ID -> SUPERRICH_SLOT: each
//     an owned item of that kind, a dummy, or 0 (none).
//   SuperRich/RequestSuperrichReward SUPERRICH_ID -> USER_DATA, WEALTH_DATA: the share reward, once for each item
//     owned.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class SuperRichService
	{
		public static void Register(Routes routes)
		{
			routes.Post("SuperRich/RequestButSuperRichItem", SuperRichService.Buy, changes: true);
			routes.Post("SuperRich/RequestEquipSuperRichItem", SuperRichService.Equip, changes: true);
			routes.Post("SuperRich/RequestSuperrichReward", SuperRichService.ShareReward, changes: true);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "superRich");
		}

		private static JsonObject Item(Call call, long id)
		{
			JsonObject item = Json.Find(Json.List(SuperRichService.Settings(call), "items"), "id", id);
			if (item == null)
			{
				throw new ServerError(ErrorCode.ProductNotFound, "no luxury " + id);
			}
			return item;
		}

		private static bool Owns(Member member, long id)
		{
			return Json.Find(Json.List(member.Data, "SUPERRICH_INFO"), "id", id) != null;
		}

		private static bool IsDummy(Call call, long id)
		{
			foreach (JsonNode dummy in Json.List(SuperRichService.Settings(call), "dummies"))
			{
				if (Json.Long(dummy) == id)
				{
					return true;
				}
			}
			return false;
		}

		private static JsonObject Answer(Member member)
		{
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			return answer;
		}

		private static JsonObject Buy(Call call)
		{
			Member member = call.Boxer;
			long id = Json.Long(call.Body, "BUY_ITEMID");
			JsonObject item = SuperRichService.IsDummy(call, id) ? null : SuperRichService.Item(call, id);
			if (SuperRichService.Owns(member, id))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "luxury " + id + " is owned already");
			}
			JsonObject wealth = Json.Section(member.Data, "WEALTH_DATA");
			long price = item == null ? 0 : Json.Long(item, "price");
			long coins = Json.Long(wealth, "S_COIN");
			if (coins < price)
			{
				throw new ServerError(ErrorCode.NotEnoughCash, "not enough S-coins: " + coins + " < " + price);
			}
			wealth["S_COIN"] = coins - price;
			JsonObject owned = Json.NewObject();
			owned["id"] = id;
			owned["update_date"] = GameState.Now;
			Json.List(member.Data, "SUPERRICH_INFO").Add(owned);

			JsonObject answer = SuperRichService.Answer(member);
			answer["SUPERRICH_INFO"] = Json.Copy(Json.List(member.Data, "SUPERRICH_INFO"));
			return answer;
		}

		private static JsonObject Equip(Call call)
		{
			Member member = call.Boxer;
			JsonObject slot = Json.Section(member.Data, "SUPERRICH_SLOT");
			string[] fields = { "EQUIP_HOUSE_ID", "EQUIP_VEHICLE_ID", "EQUIP_STAFF_ID" };
			string[] keys = { "equipped_house_item_id", "equipped_vehicle_item_id", "equipped_staff_item_id" };
			string[] categories = { "HOUSE", "VEHICLE", "STAFF" };
			long[] ids = new long[fields.Length];
			for (int i = 0; i < fields.Length; i++)
			{
				ids[i] = Json.Long(call.Body, fields[i]);
				if (ids[i] <= 0 || SuperRichService.IsDummy(call, ids[i]))
				{
					continue;
				}
				JsonObject item = SuperRichService.Item(call, ids[i]);
				if (!SuperRichService.Owns(member, ids[i]) || Json.String(item, "category") != categories[i])
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "luxury " + ids[i] + " is not an owned " + categories[i]);
				}
			}
			for (int i = 0; i < keys.Length; i++)
			{
				slot[keys[i]] = ids[i];
			}
			JsonObject answer = Json.NewObject();
			answer["SUPERRICH_SLOT"] = Json.CopyObject(slot);
			return answer;
		}

		private static JsonObject ShareReward(Call call)
		{
			Member member = call.Boxer;
			long id = Json.Long(call.Body, "SUPERRICH_ID");
			JsonObject owned = Json.Find(Json.List(member.Data, "SUPERRICH_INFO"), "id", id);
			if (owned == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "luxury " + id + " is not owned");
			}
			if (Json.Bool(owned, "shared"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the share of luxury " + id + " was rewarded already");
			}
			owned["shared"] = true;
			JsonObject reward = Json.Object(SuperRichService.Settings(call), "shareReward");
			if (reward != null)
			{
				Rewards.Give(member, Json.String(reward, "TYPE", "C"), Json.Long(reward, "ID"), Json.Long(reward, "VALUE"));
			}
			return SuperRichService.Answer(member);
		}
	}
}
