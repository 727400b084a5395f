// Stands in for the game's server: giving a member rewards, each {TYPE, ID, VALUE} as the client's RewardItem reads
// it. TYPE is the client's reward letter: G gold, C cash, A stamina (AP), Z friend points, K spirit gold,
// X stat points (WEALTH_DATA SKILL_POINT), B S-coins (WEALTH_DATA S_COIN), I a game item (ID, VALUE of them, into
// the inventory; the answer's item also carries InventorySN and PurchaseTime, as the client's GameItemReward).
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Rewards
	{
		/// <summary>
		/// One of the entries drawn by their "weight" (1 where none is given).
		/// </summary>
		public static JsonObject Draw(JsonArray entries)
		{
			long total = 0;
			foreach (JsonObject entry in Json.Objects(entries))
			{
				total += Json.Long(entry, "weight", 1);
			}
			long draw = Random.Shared.NextInt64(total);
			JsonObject drawn = null;
			foreach (JsonObject entry in Json.Objects(entries))
			{
				drawn = entry;
				draw -= Json.Long(entry, "weight", 1);
				if (draw < 0)
				{
					break;
				}
			}
			return drawn;
		}

		/// <summary>
		/// Gives each reward of the list and answers what was given (null for no list).
		/// </summary>
		public static JsonArray Give(GameState state, Member member, JsonArray rewards)
		{
			if (rewards == null)
			{
				return null;
			}
			JsonArray given = new JsonArray();
			foreach (JsonObject reward in Json.Objects(rewards))
			{
				given.Add(Rewards.Give(member, Json.String(reward, "TYPE", string.Empty), Json.Long(reward, "ID"), Json.Long(reward, "VALUE")));
			}
			return given;
		}

		public static JsonObject Give(Member member, string type, long id, long value)
		{
			JsonObject user = member.User;
			switch (type)
			{
			case "G":
				member.Gold += value;
				break;
			case "C":
				member.Cash += (int)value;
				break;
			case "A":
				user["AP"] = Json.Long(user, "AP") + value;
				break;
			case "Z":
				user["FRIEND_POINT"] = Json.Long(user, "FRIEND_POINT") + value;
				break;
			case "K":
				user["SPIRIT_GOLD"] = Json.Long(user, "SPIRIT_GOLD") + value;
				break;
			case "X":
				JsonObject wealth = Json.Section(member.Data, "WEALTH_DATA");
				wealth["SKILL_POINT"] = Json.Long(wealth, "SKILL_POINT") + value;
				break;
			case "B":
				JsonObject coins = Json.Section(member.Data, "WEALTH_DATA");
				coins["S_COIN"] = Json.Long(coins, "S_COIN") + value;
				break;
			case "I":
				JsonObject stack = Rewards.AddItem(member, id, value);
				JsonObject gameItem = Json.NewObject();
				gameItem["TYPE"] = type;
				gameItem["ID"] = id;
				gameItem["VALUE"] = value;
				gameItem["InventorySN"] = Json.Long(stack, "sn");
				gameItem["PurchaseTime"] = GameState.Now;
				return gameItem;
			default:
				throw new ServerError(ErrorCode.ParameterMismatch, "unknown reward type " + type);
			}
			JsonObject item = Json.NewObject();
			item["TYPE"] = type;
			item["ID"] = id;
			item["VALUE"] = value;
			return item;
		}

		/// <summary>
		/// Game items of an id: added to the count (ItemValue) of the member's stack of that id, or a new stack.
		/// </summary>
		public static JsonObject AddItem(Member member, long id, long count)
		{
			JsonArray inventory = Json.List(member.Data, "USER_INVENTORY");
			JsonObject stack = Json.Find(inventory, "id", id);
			if (stack == null)
			{
				stack = Json.NewObject();
				stack["sn"] = member.NextSerial();
				stack["id"] = id;
				stack["ItemValue"] = 0;
				stack["PurchasedDateTime"] = GameState.Now;
				inventory.Add(stack);
			}
			stack["ItemValue"] = Json.Long(stack, "ItemValue") + Math.Max(0, count);
			return stack;
		}
	}
}
