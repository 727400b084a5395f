// Stands in for the game's server: hiring staff (sponsors, ring girls). The seed's staffProducts: [{id, hours (a
// contract's length), cash (its price in cash), gold (its price in gold), unlockCash (the price of unlocking a
// staff member that follows on another, LinkedId; 0: unlocked from the start), linkedId, adHours (a contract for
// watching an ad; 0: none)}]. The member keeps STAFF_INFO_LIST [{id, expired_datetime (ticks), unlock, bonus}].
//   Staff/RequestStaffPurchase PRODUCT_ID, IS_UNLOCK, PRICE_IS_CASH -> STAFF_INFO_LIST, COMMISSION_POINT, USER_DATA:
//     IS_UNLOCK unlocks the staff member (the one it follows on must be unlocked); else a contract of hours from
//     now or from the running contract's end, paid in cash or in gold, for an unlocked staff member.
//   Staff/RequestStaffAd STAFF_ID, AD_ID -> the same: a contract of adHours, free.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class StaffService
	{
		public static void Register(Routes routes)
		{
			routes.Post("Staff/RequestStaffPurchase", StaffService.Purchase, changes: true);
			routes.Post("Staff/RequestStaffAd", StaffService.Ad, changes: true);
		}

		private static JsonObject Product(Call call, long id)
		{
			JsonObject product = Json.Find(Json.List(call.State.Doc, "staffProducts"), "id", id);
			if (product == null)
			{
				throw new ServerError(ErrorCode.ProductNotFound, "no staff " + id);
			}
			return product;
		}

		/// <summary>
		/// The member's record of a staff member, made (locked unless it needs no unlocking) when missing.
		/// </summary>
		private static JsonObject Staff(Member member, JsonObject product)
		{
			JsonArray list = Json.List(member.Data, "STAFF_INFO_LIST");
			JsonObject staff = Json.Find(list, "id", Json.Long(product, "id"));
			if (staff == null)
			{
				staff = Json.NewObject();
				staff["id"] = Json.Long(product, "id");
				staff["expired_datetime"] = 0;
				staff["unlock"] = Json.Long(product, "unlockCash") <= 0;
				staff["bonus"] = false;
				list.Add(staff);
			}
			return staff;
		}

		private static bool Unlocked(Member member, long id)
		{
			JsonObject staff = Json.Find(Json.List(member.Data, "STAFF_INFO_LIST"), "id", id);
			return staff != null && Json.Bool(staff, "unlock");
		}

		private static void Contract(JsonObject staff, JsonObject product, double hours)
		{
			if (!Json.Bool(staff, "unlock"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "staff " + Json.Long(staff, "id") + " is locked");
			}
			long start = Math.Max(GameState.Now, Json.Long(staff, "expired_datetime"));
			staff["expired_datetime"] = start + TimeSpan.FromHours(hours).Ticks;
			staff["bonus"] = true;
		}

		private static JsonObject Answer(Member member)
		{
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["STAFF_INFO_LIST"] = Json.Copy(Json.List(member.Data, "STAFF_INFO_LIST"));
			answer["COMMISSION_POINT"] = Json.Long(member.Data, "COMMISSION_POINT");
			return answer;
		}

		private static JsonObject Purchase(Call call)
		{
			Member member = call.Boxer;
			JsonObject product = StaffService.Product(call, Json.Long(call.Body, "PRODUCT_ID"));
			JsonObject staff = StaffService.Staff(member, product);
			if (Json.Bool(call.Body, "IS_UNLOCK"))
			{
				if (Json.Bool(staff, "unlock"))
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "staff " + Json.Long(product, "id") + " is unlocked already");
				}
				long linked = Json.Long(product, "linkedId");
				if (linked > 0 && !StaffService.Unlocked(member, linked))
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "staff " + linked + " comes first");
				}
				member.Pay(Member.PriceCash, Json.Long(product, "unlockCash"));
				staff["unlock"] = true;
			}
			else
			{
				bool cash = Json.Bool(call.Body, "PRICE_IS_CASH");
				if (!Json.Bool(staff, "unlock"))
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "staff " + Json.Long(product, "id") + " is locked");
				}
				member.Pay(cash ? Member.PriceCash : Member.PriceGold, Json.Long(product, cash ? "cash" : "gold"));
				StaffService.Contract(staff, product, Json.Double(product, "hours", 24));
			}
			return StaffService.Answer(member);
		}

		private static JsonObject Ad(Call call)
		{
			Member member = call.Boxer;
			JsonObject product = StaffService.Product(call, Json.Long(call.Body, "STAFF_ID"));
			double hours = Json.Double(product, "adHours");
			if (hours <= 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "staff " + Json.Long(product, "id") + " is not hired for an ad");
			}
			StaffService.Contract(StaffService.Staff(member, product), product, hours);
			return StaffService.Answer(member);
		}
	}
}
