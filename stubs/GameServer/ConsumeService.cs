// Stands in for the game's server: using up consumable items. What one item of an id does is the seed's
// (consumables: [{id, use: [rewards given for each item used]}], e.g. the energy drink's AP).
//   Gameitem/ConsumeGameitem ITEM_SN, CONSUME_COUNT -> CONSUME_RESULT (the member's stack of the item, fewer by
//     the count), USER_DATA, WEALTH_DATA: the items are taken from the stack and their use given.
//   Gameitem/ConsumeGameitem PRODUCT_ID, CONSUME_COUNT -> USER_DATA, WEALTH_DATA: buy and use at once, the game
//     shop product (ShopService) paid and the use of the item it sells given; no stack changes.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ConsumeService
	{
		public static void Register(Routes routes)
		{
			routes.Post("Gameitem/ConsumeGameitem", ConsumeService.Consume, changes: true);
		}

		private static JsonObject Consumable(Call call, long id)
		{
			JsonObject item = Json.Find(Json.List(call.State.Doc, "consumables"), "id", id);
			if (item == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "item " + id + " is not a consumable");
			}
			return item;
		}

		private static void Use(Call call, Member member, long id, int count)
		{
			JsonArray use = Json.Array(ConsumeService.Consumable(call, id), "use");
			for (int i = 0; i < count; i++)
			{
				Rewards.Give(call.State, member, use);
			}
		}

		private static JsonObject Consume(Call call)
		{
			Member member = call.Boxer;
			int count = Math.Max(1, Json.Int(call.Body, "CONSUME_COUNT", 1));
			JsonObject answer;
			if (Json.Has(call.Body, "PRODUCT_ID"))
			{
				JsonObject product = ShopService.GameshopProduct(call, Json.Long(call.Body, "PRODUCT_ID"));
				long id = Json.Long(product, "ItemID");
				ConsumeService.Consumable(call, id);
				member.Pay(Json.String(product, "PriceType", Member.PriceGold), Json.Long(product, "PriceAmount") * count);
				ConsumeService.Use(call, member, id, count);
				answer = CharacterService.UserAnswer(member);
			}
			else
			{
				long sn = Json.Long(call.Body, "ITEM_SN");
				JsonObject stack = Json.Find(Json.List(member.Data, "USER_INVENTORY"), "sn", sn);
				if (stack == null)
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "no item " + sn + " in the inventory");
				}
				long held = Json.Long(stack, "ItemValue");
				if (held < count)
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "item " + sn + ": " + held + " held, " + count + " to use");
				}
				ConsumeService.Use(call, member, Json.Long(stack, "id"), count);
				stack["ItemValue"] = held - count;
				answer = CharacterService.UserAnswer(member);
				answer["CONSUME_RESULT"] = Json.CopyObject(stack);
			}
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			return answer;
		}
	}
}
