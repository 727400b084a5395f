// Stands in for the game's server: the shop. Its products are the seed's (shop.products: productId, the list it
// is shown in, price type and price, the rewards it gives, at most maxBuy per member or per rotation).
//   Shop/RequestShopProductList -> ROTATIONPRODUCT_LIST {ROTATION_LIST[{rotationProductId,
//     rotationProductBuyCount}], PurchaseExpiredDateTime} (the rotation's products change every rotationHours),
//     and OTHERPRODUCT_LIST, BOXPRODUCT_LIST, COSTUMEBOXPRODUCT_LIST, GOLDPRODUCT_LIST, CASHPRODUCT_LIST,
//     SUBSCRIPTIONPRODUCT_LIST [{productId}]; with AD_ID (the rotation shop's ad watched: a view of the member's
//     ad unit) the member's offers of this rotation are reset (moved on by one, none bought), AD_INFO_LIST answered.
//   Shop/RequestPurchaseShopProduct PRODUCT_ID, PRODUCT_COUNT -> PURCHASE_ITEM_INFO (what was given), USER_DATA,
//     WEALTH_DATA, ROTATIONPRODUCT_LIST (for a rotation product): the price is paid (gold or cash; an in-app
//     product is the store's, never sold here), the rewards given (a glove a new gear); a box product (boxId)
//     opens the seed's box (timeBox.boxes) and answers its rewards as get_box_item_list.
//     A CRM offer (list "CRM") is sold once, while the member's CRM_LIST holds it open ({crm_id, expired_date,
//     buy, buy_count}): bought, it is marked so and CRM_LIST answered; a pack of a choice (packages {PackageID: rewards})
//     gives the package SELECT_CRM_PACKAGE_ID names.
//     A member with a boxer who signs in is offered each CRM product it has not been offered yet (the seed's
//     member had its offers before), open for the product's offerHours from then, and the shop's sale popups
//     (salePopups) of a type it has none of (GrantOffers).
//   Gameitem/ExchangeGoldByCash EXCHANGE_GOLD -> USER_DATA: gold bought with cash at the seed's rate.
//   Gameitem/DownloadGameshopProduct PRODUCT_GROUP (0 every group) -> SHOP_PRODUCT: the seed's game shop products
//     (shop.gameshop: [{ProductID, ProductGroup, PriceType, PriceAmount, rewards?}]) of the group.
//   Gameitem/PurchaseGameshopProduct PRODUCT_ID -> USER_DATA, WEALTH_DATA, INVENTORY_ITEM (the member's stack of
//     the item it gave, if it gave one): the price is paid, the product's rewards given.
//   UnexpectedPopup/RequestCRMShowPopup UNEXPECTED_POPUP_TYPE -> SHOW_UNEXPECTEDPOPUP_STATUS (the member's sale popups
//     of that type, UNEXPECTEDPOPUP_DATA_LIST [{UNEXPECTED_POPUP_TYPE, IAP_PRODUCT_ID, IAP_PRODUCT_NO, VALUE}], unless
//     the type is hidden), USER_UNEXPECTEDPOPUP_STATUS [{UNEXPECTED_POPUP_TYPE, HIDE_DATETIME}]: a type shown is
//     hidden for a day.
//   Staff/RequestStaffInfo -> STAFF_INFO_LIST (the member's staff: [{id, expired_datetime, unlock, bonus}]),
//     COMMISSION_POINT.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ShopService
	{
		private const string Rotation = "ROTATION";

		private static readonly string[] Lists =
		{
			"OTHERPRODUCT_LIST", "BOXPRODUCT_LIST", "COSTUMEBOXPRODUCT_LIST", "GOLDPRODUCT_LIST", "CASHPRODUCT_LIST", "SUBSCRIPTIONPRODUCT_LIST",
		};

		public static void Register(Routes routes)
		{
			routes.Post("Shop/RequestShopProductList", ShopService.ProductList);
			routes.Post("Shop/RequestPurchaseShopProduct", ShopService.Purchase, changes: true);
			routes.Post("Gameitem/ExchangeGoldByCash", ShopService.ExchangeGold, changes: true);
			routes.Post("Gameitem/DownloadGameshopProduct", ShopService.GameshopProducts);
			routes.Post("Gameitem/PurchaseGameshopProduct", ShopService.PurchaseGameshopProduct, changes: true);
			routes.Post("UnexpectedPopup/RequestCRMShowPopup", ShopService.ShowSalePopup, changes: true);
			routes.Post("Staff/RequestStaffInfo", ShopService.StaffInfo);
		}

		private static JsonObject GameshopProducts(Call call)
		{
			long group = Json.Long(call.Body, "PRODUCT_GROUP");
			JsonArray products = new JsonArray();
			foreach (JsonObject product in Json.Objects(Json.Array(ShopService.Shop(call), "gameshop")))
			{
				if (group == 0 || Json.Long(product, "ProductGroup") == group)
				{
					products.Add(Json.CopyObject(product));
				}
			}
			JsonObject answer = Json.NewObject();
			answer["SHOP_PRODUCT"] = products;
			return answer;
		}

		/// <summary>
		/// The game shop's product of that id; a product it doesn't sell is refused.
		/// </summary>
		public static JsonObject GameshopProduct(Call call, long productId)
		{
			foreach (JsonObject product in Json.Objects(Json.Array(ShopService.Shop(call), "gameshop")))
			{
				if (Json.Long(product, "ProductID") == productId)
				{
					return product;
				}
			}
			throw new ServerError(ErrorCode.ProductNotFound, "no game shop product " + productId);
		}

		private static JsonObject PurchaseGameshopProduct(Call call)
		{
			Member member = call.Boxer;
			JsonObject product = ShopService.GameshopProduct(call, Json.Long(call.Body, "PRODUCT_ID"));
			member.Pay(Json.String(product, "PriceType", Member.PriceGold), Json.Long(product, "PriceAmount"));
			JsonArray givens = Rewards.Give(call.State, member, Json.Array(product, "rewards"));
			JsonObject answer = CharacterService.UserAnswer(member);
			foreach (JsonObject given in Json.Objects(givens))
			{
				if (Json.String(given, "TYPE") == "I")
				{
					answer["INVENTORY_ITEM"] = Json.CopyObject(Json.Find(Json.List(member.Data, "USER_INVENTORY"), "id", Json.Long(given, "ID")));
				}
			}
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			return answer;
		}

		/// <summary>
		/// A member with a boxer is offered each CRM product (list "CRM") it has not been offered yet (its record's
		/// CRM_OFFERED): an open offer {crm_id, expired_date (now and the product's offerHours), buy false, buy_count 0}
		/// in its CRM_LIST; and each of the shop's sale popups (salePopups, one of a type) it has none of that type of, in
		/// its UNEXPECTEDPOPUP_DATA_LIST.
		/// </summary>
		public static void GrantOffers(Call call, Member member)
		{
			if (!member.HasCharacter)
			{
				return;
			}
			JsonArray offered = Json.List(member.Record, "CRM_OFFERED");
			foreach (JsonObject product in ShopService.Products(call))
			{
				long productId = Json.Long(product, "productId");
				if (Json.String(product, "list") == "CRM" && !offered.Any(id => (long)id == productId))
				{
					long expires = GameState.Now + Json.Long(product, "offerHours") * TimeSpan.TicksPerHour;
					Json.List(member.Data, "CRM_LIST").Add(new JsonObject { ["crm_id"] = productId, ["expired_date"] = expires, ["buy"] = false, ["buy_count"] = 0 });
					offered.Add(productId);
				}
			}
			JsonArray salePopups = Json.List(member.Data, "UNEXPECTEDPOPUP_DATA_LIST");
			foreach (JsonObject popup in Json.Objects(Json.Array(ShopService.Shop(call), "salePopups")))
			{
				if (Json.Find(salePopups, "UNEXPECTED_POPUP_TYPE", Json.Long(popup, "UNEXPECTED_POPUP_TYPE")) == null)
				{
					salePopups.Add(Json.CopyObject(popup));
				}
			}
		}

		private static JsonObject StaffInfo(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["STAFF_INFO_LIST"] = Json.Copy(Json.List(call.Member.Data, "STAFF_INFO_LIST"));
			answer["COMMISSION_POINT"] = Json.Long(call.Member.Data, "COMMISSION_POINT");
			return answer;
		}

		private static JsonObject Shop(Call call)
		{
			return Json.Section(call.State.Doc, "shop");
		}

		private static IEnumerable<JsonObject> Products(Call call)
		{
			return Json.Objects(Json.Array(ShopService.Shop(call), "products"));
		}

		private static JsonObject Product(Call call, long productId)
		{
			foreach (JsonObject product in ShopService.Products(call))
			{
				if (Json.Long(product, "productId") == productId)
				{
					return product;
				}
			}
			return null;
		}

		//--------------------------------------------------------------
		// Rotation
		//--------------------------------------------------------------
		private static long RotationTicks(Call call)
		{
			return TimeSpan.FromHours(Math.Max(1, Json.Double(ShopService.Shop(call), "rotationHours", 24))).Ticks;
		}

		/// <summary>
		/// The number of the rotation now (rotations since year 1, each rotationHours long).
		/// </summary>
		private static long RotationIdx(Call call)
		{
			return GameState.Now / ShopService.RotationTicks(call);
		}

		/// <summary>
		/// The rotation's products: rotationSize of the seed's rotation products, starting at a place that moves
		/// on by one each rotation.
		/// </summary>
		private static List<JsonObject> RotationProducts(Call call)
		{
			List<JsonObject> all = new List<JsonObject>();
			foreach (JsonObject product in ShopService.Products(call))
			{
				if (Json.String(product, "list") == ShopService.Rotation)
				{
					all.Add(product);
				}
			}
			List<JsonObject> shown = new List<JsonObject>();
			int size = Math.Min(all.Count, Json.Int(ShopService.Shop(call), "rotationSize", 3));
			long start = all.Count == 0 ? 0 : (ShopService.RotationIdx(call) + ShopService.Resets(call)) % all.Count;
			for (int i = 0; i < size; i++)
			{
				shown.Add(all[(int)((start + i) % all.Count)]);
			}
			return shown;
		}

		private static JsonObject RotationInfo(Call call, Member member)
		{
			long idx = ShopService.RotationIdx(call);
			long expires = (idx + 1) * ShopService.RotationTicks(call);
			JsonArray list = new JsonArray();
			foreach (JsonObject product in ShopService.RotationProducts(call))
			{
				long productId = Json.Long(product, "productId");
				JsonObject item = Json.NewObject();
				item["rotationProductId"] = productId;
				item["rotationProductBuyCount"] = ShopService.BuyCount(call, member, product);
				list.Add(item);
			}
			JsonObject info = Json.NewObject();
			info["ROTATION_LIST"] = list;
			info["PurchaseExpiredDateTime"] = expires;
			return info;
		}

		/// <summary>
		/// How many of a product the member bought: in this rotation for a rotation product, else ever.
		/// </summary>
		private static long BuyCount(Call call, Member member, JsonObject product)
		{
			return Json.Long(Json.Object(member.Record, "SHOP_BUYS"), ShopService.BuyKey(call, product));
		}

		private static string BuyKey(Call call, JsonObject product)
		{
			string id = Json.Long(product, "productId").ToString();
			return Json.String(product, "list") == ShopService.Rotation ? ShopService.RotationIdx(call) + ":" + ShopService.Resets(call) + ":" + id : id;
		}

		/// <summary>
		/// How many times the member reset this rotation by an ad: each reset moves its offers on by one, bought none.
		/// </summary>
		private static long Resets(Call call)
		{
			JsonObject resets = Json.Object(call.Member.Record, "ROTATION_RESETS");
			return resets != null && Json.Long(resets, "rotation") == ShopService.RotationIdx(call) ? Json.Long(resets, "count") : 0;
		}

		//--------------------------------------------------------------
		// Requests
		//--------------------------------------------------------------
		private static JsonObject ProductList(Call call)
		{
			Member member = call.Member;
			JsonObject answer = Json.NewObject();
			if (Json.Has(call.Body, "AD_ID"))
			{
				// The rotation shop's ad just watched: this rotation's offers reset.
				member.UseAdView(Json.Long(call.Body, "AD_ID"));
				long resets = ShopService.Resets(call) + 1;
				JsonObject reset = Json.Section(member.Record, "ROTATION_RESETS");
				reset["rotation"] = ShopService.RotationIdx(call);
				reset["count"] = resets;
				answer["AD_INFO_LIST"] = Json.Copy(Json.List(member.Data, "AD_INFO_LIST"));
			}
			answer["ROTATIONPRODUCT_LIST"] = ShopService.RotationInfo(call, member);
			foreach (string list in ShopService.Lists)
			{
				JsonArray products = new JsonArray();
				foreach (JsonObject product in ShopService.Products(call))
				{
					if (Json.String(product, "list") == list)
					{
						JsonObject item = Json.NewObject();
						item["productId"] = Json.Long(product, "productId");
						products.Add(item);
					}
				}
				answer[list] = products;
			}
			return answer;
		}

		private static JsonObject Purchase(Call call)
		{
			Member member = call.Boxer;
			long productId = Json.Long(call.Body, "PRODUCT_ID");
			int count = Math.Max(1, Json.Int(call.Body, "PRODUCT_COUNT", 1));
			JsonObject product = ShopService.Product(call, productId);
			if (product == null)
			{
				throw new ServerError(ErrorCode.ProductNotFound, "no product " + productId);
			}
			bool isRotation = Json.String(product, "list") == ShopService.Rotation;
			if (isRotation && !ShopService.RotationProducts(call).Contains(product))
			{
				throw new ServerError(ErrorCode.ProductNotFound, "product " + productId + " is not in this rotation");
			}
			if (Json.Bool(product, "inApp"))
			{
				throw new ServerError(ErrorCode.ProductNotFound, "product " + productId + " is sold by the store");
			}
			long bought = ShopService.BuyCount(call, member, product);
			long maxBuy = Json.Long(product, "maxBuy");
			if (maxBuy > 0 && bought + count > maxBuy)
			{
				throw new ServerError(ErrorCode.ProductNotFound, "product " + productId + " sold out (" + bought + " of " + maxBuy + ")");
			}

			JsonArray rewards = Json.Array(product, "rewards");
			JsonObject offer = null;
			if (Json.String(product, "list") == "CRM")
			{
				if (Json.Has(product, "packages"))
				{
					rewards = Json.Array(Json.Object(product, "packages"), Json.Long(call.Body, "SELECT_CRM_PACKAGE_ID").ToString());
					if (rewards == null)
					{
						throw new ServerError(ErrorCode.ParameterMismatch, "no package " + Json.Long(call.Body, "SELECT_CRM_PACKAGE_ID") + " in " + productId);
					}
				}
				offer = Json.Find(Json.Array(member.Data, "CRM_LIST"), "crm_id", productId);
				if (offer == null || Json.Bool(offer, "buy") || Json.Long(offer, "expired_date") < GameState.Now)
				{
					throw new ServerError(ErrorCode.ProductNotFound, "no CRM offer " + productId + " open to the member");
				}
			}
			member.Pay(Json.String(product, "priceType", Member.PriceGold), Json.Long(product, "price") * count);
			if (offer != null)
			{
				offer["buy"] = true;
				offer["buy_count"] = Json.Long(offer, "buy_count") + 1;
			}
			JsonArray given = new JsonArray();
			for (int i = 0; i < count; i++)
			{
				foreach (JsonObject reward in Json.Objects(rewards))
				{
					given.Add(GearService.Give(call, member, Json.String(reward, "TYPE", string.Empty), Json.Long(reward, "ID"), Json.Long(reward, "VALUE")));
				}
			}
			JsonArray boxItems = new JsonArray();
			for (int i = 0; i < count && Json.Long(product, "boxId") != 0; i++)
			{
				foreach (JsonNode item in TimeBoxService.GiveBox(call, member, Json.Long(product, "boxId")))
				{
					boxItems.Add(Json.Copy(item));
				}
			}
			Json.Section(member.Record, "SHOP_BUYS")[ShopService.BuyKey(call, product)] = bought + count;

			JsonObject answer = CharacterService.UserAnswer(member);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			answer["PURCHASE_ITEM_INFO"] = given;
			if (Json.Long(product, "boxId") != 0)
			{
				answer["get_box_item_list"] = boxItems;
			}
			if (offer != null)
			{
				answer["CRM_LIST"] = Json.Copy(Json.Array(member.Data, "CRM_LIST"));
			}
			if (isRotation)
			{
				answer["ROTATIONPRODUCT_LIST"] = ShopService.RotationInfo(call, member);
			}
			return answer;
		}

		private static JsonObject ExchangeGold(Call call)
		{
			Member member = call.Boxer;
			long gold = Json.Long(call.Body, "EXCHANGE_GOLD");
			long goldPerCash = Math.Max(1, Json.Long(ShopService.Shop(call), "goldPerCash", 100));
			if (gold <= 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no EXCHANGE_GOLD");
			}
			long cash = (gold + goldPerCash - 1) / goldPerCash;
			member.Pay(Member.PriceCash, cash);
			member.Gold += gold;
			return CharacterService.UserAnswer(member);
		}

		private static JsonObject ShowSalePopup(Call call)
		{
			Member member = call.Boxer;
			long type = Json.Long(call.Body, "UNEXPECTED_POPUP_TYPE");
			JsonArray statuses = Json.List(member.Data, "USER_UNEXPECTEDPOPUP_STATUS");
			JsonObject status = Json.Find(statuses, "UNEXPECTED_POPUP_TYPE", type);
			JsonArray shown = new JsonArray();
			if (status == null || Json.Long(status, "HIDE_DATETIME") < GameState.Now)
			{
				foreach (JsonObject popup in Json.Objects(Json.Array(member.Data, "UNEXPECTEDPOPUP_DATA_LIST")))
				{
					if (Json.Long(popup, "UNEXPECTED_POPUP_TYPE") == type)
					{
						shown.Add(new JsonObject { ["IAP_PRODUCT_ID"] = Json.String(popup, "IAP_PRODUCT_ID"), ["IAP_PRODUCT_NO"] = Json.Long(popup, "IAP_PRODUCT_NO") });
					}
				}
			}
			if (shown.Count > 0)
			{
				if (status == null)
				{
					status = new JsonObject { ["UNEXPECTED_POPUP_TYPE"] = type };
					statuses.Add(status);
				}
				status["HIDE_DATETIME"] = GameState.Now + TimeSpan.TicksPerDay;
			}
			JsonObject answer = Json.NewObject();
			answer["SHOW_UNEXPECTEDPOPUP_STATUS"] = shown;
			answer["USER_UNEXPECTEDPOPUP_STATUS"] = Json.Copy(statuses);
			return answer;
		}
	}
}
