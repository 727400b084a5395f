// Stands in for the game's server: the glove gacha (src/Marlboro/Gacha/GachaService.cs). The seed's "gachas": prices
// [GachaPriceItem rows: GachaIdx, SalesCount (the draws), BonusSalesCount, PriceType G gold, C cash or T a gacha ticket
// (PriceItemId, the member's GACHA_TICKET_LIST), PriceAmount, isShow, UserMinLevel, UserMaxLevel, GachaName,
// GachaboxName] and items {"<GachaIdx>": [GachaItemSaleInfo {GameItemType, GameItemID, GameItemAmount, weight}]}; the
// game data carries them as GACHA_SHOP_LIST and GACHA_ITEM_LIST.
//   Gacha/RequestGachaInfo GACHA_IDX_LIST (empty: all) -> GACHA_SHOP_LIST, GACHA_ITEM_LIST of those gachas
//   Gacha/RequestPurchaseGacha GACHA_IDX, SALE_IDX (the offer's SalesCount) -> REWARD_LIST (each draw one item by
//     weight; a glove is a new gear of the member, with its sn and options), TICKET_REMAIN_INFO (a ticket price),
//     USER_DATA, WEALTH_DATA: the offer's price paid
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class GachaService
	{
		public static void Register(Routes routes)
		{
			routes.Post("Gacha/RequestGachaInfo", GachaService.Info);
			routes.Post("Gacha/RequestPurchaseGacha", GachaService.Purchase, changes: true);
		}

		/// <summary>
		/// The gachas' offers and contents (of the gachas listed; all for none) into the answer.
		/// </summary>
		public static void GameData(Call call, JsonObject answer, HashSet<long> only = null)
		{
			JsonObject gachas = Json.Section(call.State.Doc, "gachas");
			JsonArray prices = new JsonArray();
			foreach (JsonObject price in Json.Objects(Json.List(gachas, "prices")))
			{
				if (only == null || only.Contains(Json.Long(price, "GachaIdx")))
				{
					prices.Add(Json.Copy(price));
				}
			}
			answer["GACHA_SHOP_LIST"] = prices;
			foreach (KeyValuePair<string, JsonNode> items in Json.Section(gachas, "items"))
			{
				if (only == null || only.Contains(long.Parse(items.Key)))
				{
					Json.Section(answer, "GACHA_ITEM_LIST")[items.Key] = Json.Copy(items.Value);
				}
			}
		}

		private static JsonObject Info(Call call)
		{
			HashSet<long> only = new HashSet<long>();
			foreach (JsonNode idx in Json.Array(call.Body, "GACHA_IDX_LIST") ?? new JsonArray())
			{
				only.Add(Json.Long(idx));
			}
			JsonObject answer = Json.NewObject();
			GachaService.GameData(call, answer, only.Count > 0 ? only : null);
			return answer;
		}

		private static JsonObject Purchase(Call call)
		{
			Member member = call.Boxer;
			long gachaIdx = Json.Long(call.Body, "GACHA_IDX");
			long sales = Json.Long(call.Body, "SALE_IDX");
			JsonObject gachas = Json.Section(call.State.Doc, "gachas");
			JsonObject offer = null;
			foreach (JsonObject price in Json.Objects(Json.List(gachas, "prices")))
			{
				if (Json.Long(price, "GachaIdx") == gachaIdx && Json.Long(price, "SalesCount") == sales && Json.Bool(price, "isShow", true))
				{
					offer = price;
				}
			}
			JsonArray items = Json.Array(Json.Section(gachas, "items"), gachaIdx.ToString());
			if (offer == null || items == null || items.Count == 0)
			{
				throw new ServerError(ErrorCode.ProductNotFound, "no gacha offer " + gachaIdx + "/" + sales);
			}

			JsonObject ticket = null;
			string priceType = Json.String(offer, "PriceType", Member.PriceGold);
			long amount = Json.Long(offer, "PriceAmount");
			if (priceType == "T")
			{
				ticket = Json.Find(Json.List(member.Data, "GACHA_TICKET_LIST"), "TicketID", Json.Long(offer, "PriceItemId"));
				long held = ticket != null ? Json.Long(ticket, "TicketHoldingAmount") : 0;
				if (held < amount)
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "not enough gacha tickets: " + held + " < " + amount);
				}
				ticket["TicketHoldingAmount"] = held - amount;
			}
			else
			{
				member.Pay(priceType, amount);
			}

			JsonArray rewards = new JsonArray();
			for (long i = 0; i < sales + Json.Long(offer, "BonusSalesCount"); i++)
			{
				JsonObject drawn = Rewards.Draw(items);
				long id = Json.Long(drawn, "GameItemID");
				rewards.Add(GearService.Give(call, member, Json.String(drawn, "GameItemType", string.Empty), id, Json.Long(drawn, "GameItemAmount")));
			}
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["REWARD_LIST"] = rewards;
			answer["TICKET_REMAIN_INFO"] = Json.Copy(ticket);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			return answer;
		}
	}
}
