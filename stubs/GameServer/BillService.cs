// Stands in for the game's server: the store's side of a purchase for money (the shop's in-app products, seed
// shop.products with inApp). An order is opened before the store is asked; the store's receipt then closes it and
// gives the product. The receipt is checked against the member's open order (its order number as the receipt's
// developer payload, the same product); a store that never took the payment sends no receipt, so nothing is given.
//   Bill/RequestPurchasable PRODUCT_NO, PRODUCT_ID (the store's id), STORE_ID -> ORDER_SEQ (a new open order)
//   Bill/PurchaseIab productId, productMarketId, purchaseId, receipt, signature -> USER_DATA, WEALTH_DATA,
//     PURCHASE_ITEM_INFO: the order closed as paid and the product's rewards given; refused for no such open
//     order, another product, or a receipt of another order.
//   Bill/RequestPurchaseCancel ORDER_SEQ -> (nothing): the open order closed unpaid.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class BillService
	{
		public const int ReceiptRefused = 2050;

		public static void Register(Routes routes)
		{
			routes.Post("Bill/RequestPurchasable", BillService.Purchasable, changes: true);
			routes.Post("Bill/PurchaseIab", BillService.PurchaseIab, changes: true);
			routes.Post("Bill/RequestPurchaseCancel", BillService.Cancel, changes: true);
		}

		private static JsonObject InAppProduct(Call call, long productId)
		{
			foreach (JsonObject product in Json.Objects(Json.Array(Json.Section(call.State.Doc, "shop"), "products")))
			{
				if (Json.Long(product, "productId") == productId && Json.Bool(product, "inApp"))
				{
					return product;
				}
			}
			throw new ServerError(ErrorCode.ProductNotFound, "no in-app product " + productId);
		}

		private static JsonObject OpenOrder(Member member, long seq)
		{
			JsonObject order = Json.Find(Json.List(member.Record, "ORDERS"), "seq", seq);
			if (order == null || Json.String(order, "state") != "open")
			{
				throw new ServerError(BillService.ReceiptRefused, "no open order " + seq);
			}
			return order;
		}

		private static JsonObject Purchasable(Call call)
		{
			Member member = call.Boxer;
			long productId = Json.Long(call.Body, "PRODUCT_NO");
			BillService.InAppProduct(call, productId);
			long seq = Json.Long(call.State.Doc, "nextOrderSeq", 1);
			call.State.Doc["nextOrderSeq"] = seq + 1;
			JsonObject order = Json.NewObject();
			order["seq"] = seq;
			order["productId"] = productId;
			order["marketId"] = Json.String(call.Body, "PRODUCT_ID", string.Empty);
			order["state"] = "open";
			order["opened"] = GameState.Now;
			Json.List(member.Record, "ORDERS").Add(order);
			JsonObject answer = Json.NewObject();
			answer["ORDER_SEQ"] = seq;
			return answer;
		}

		private static JsonObject PurchaseIab(Call call)
		{
			Member member = call.Boxer;
			long seq = Json.Long(call.Body, "purchaseId");
			JsonObject order = BillService.OpenOrder(member, seq);
			long productId = Json.Long(call.Body, "productId");
			if (Json.Long(order, "productId") != productId)
			{
				throw new ServerError(BillService.ReceiptRefused, "order " + seq + " is for product " + Json.Long(order, "productId"));
			}
			JsonObject receipt;
			try
			{
				receipt = Json.ParseObject(Json.String(call.Body, "receipt", string.Empty));
			}
			catch (System.Exception)
			{
				throw new ServerError(BillService.ReceiptRefused, "the receipt is not the store's");
			}
			if (Json.String(receipt, "developerPayload") != seq.ToString() || Json.String(receipt, "productId") != Json.String(order, "marketId"))
			{
				throw new ServerError(BillService.ReceiptRefused, "the receipt is of another order");
			}

			order["state"] = "paid";
			order["receipt"] = Json.String(receipt, "orderId", string.Empty);
			JsonArray given = Rewards.Give(call.State, member, Json.Array(BillService.InAppProduct(call, productId), "rewards"));
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			answer["PURCHASE_ITEM_INFO"] = given;
			return answer;
		}

		private static JsonObject Cancel(Call call)
		{
			Member member = call.Boxer;
			JsonObject order = BillService.OpenOrder(member, Json.Long(call.Body, "ORDER_SEQ"));
			order["state"] = "cancelled";
			return Json.NewObject();
		}
	}
}
