// Stands in for the game's server: the member's VIPs (sponsors). A VIP is collected by its achievements; each
// achievement counts once, and the grades come as the count reaches theirs. The seed's vips: [{vipID,
// achievements [ids], grades [{type, count}] (in order; the first is the VIP's first grade)}]. The member keeps
// VIP_INFO_LIST [{vipID, type (the grade reached, 0 none), curCount, maxCount (the next grade's count), IsEquip}]
// and VIP_ACHIEVED [{vipID, achievementId}].
//   Vip/RequestAchieveVip VIPID, ACHIEVEMENT_ID -> VIP_INFO_LIST: the achievement counted for the VIP (refused for
//     one the VIP doesn't ask or counted already), the grade raised when the count reaches the next grade's.
//   Vip/RequestEquipVip VIPID -> VIP_INFO_LIST: the VIP equipped (one at a time), once it has a grade.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class VipService
	{
		public static void Register(Routes routes)
		{
			routes.Post("Vip/RequestAchieveVip", VipService.Achieve, changes: true);
			routes.Post("Vip/RequestEquipVip", VipService.Equip, changes: true);
		}

		private static JsonObject Vip(Call call, long vipId)
		{
			JsonObject vip = Json.Find(Json.List(call.State.Doc, "vips"), "vipID", vipId);
			if (vip == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no VIP " + vipId);
			}
			return vip;
		}

		private static JsonObject Info(Member member, JsonObject vip)
		{
			JsonArray list = Json.List(member.Data, "VIP_INFO_LIST");
			long vipId = Json.Long(vip, "vipID");
			JsonObject info = Json.Find(list, "vipID", vipId);
			if (info == null)
			{
				info = Json.NewObject();
				info["vipID"] = vipId;
				info["type"] = 0;
				info["curCount"] = 0;
				info["maxCount"] = VipService.NextCount(vip, 0);
				info["IsEquip"] = false;
				list.Add(info);
			}
			return info;
		}

		/// <summary>
		/// The count of the first grade above the one reached (the last grade's when all are reached).
		/// </summary>
		private static long NextCount(JsonObject vip, long type)
		{
			long last = 0;
			foreach (JsonObject grade in Json.Objects(Json.List(vip, "grades")))
			{
				last = Json.Long(grade, "count");
				if (Json.Long(grade, "type") > type)
				{
					return last;
				}
			}
			return last;
		}

		private static JsonObject Answer(Member member)
		{
			JsonObject answer = Json.NewObject();
			answer["VIP_INFO_LIST"] = Json.Copy(Json.List(member.Data, "VIP_INFO_LIST"));
			return answer;
		}

		private static JsonObject Achieve(Call call)
		{
			Member member = call.Boxer;
			JsonObject vip = VipService.Vip(call, Json.Long(call.Body, "VIPID"));
			long achievement = Json.Long(call.Body, "ACHIEVEMENT_ID");
			bool asked = false;
			foreach (JsonNode id in Json.List(vip, "achievements"))
			{
				asked |= Json.Long(id) == achievement;
			}
			if (!asked)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "VIP " + Json.Long(vip, "vipID") + " doesn't ask achievement " + achievement);
			}
			JsonArray achieved = Json.List(member.Data, "VIP_ACHIEVED");
			foreach (JsonObject done in Json.Objects(achieved))
			{
				if (Json.Long(done, "vipID") == Json.Long(vip, "vipID") && Json.Long(done, "achievementId") == achievement)
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "achievement " + achievement + " counted already");
				}
			}
			JsonObject record = Json.NewObject();
			record["vipID"] = Json.Long(vip, "vipID");
			record["achievementId"] = achievement;
			achieved.Add(record);

			JsonObject info = VipService.Info(member, vip);
			long count = Json.Long(info, "curCount") + 1;
			long type = Json.Long(info, "type");
			foreach (JsonObject grade in Json.Objects(Json.List(vip, "grades")))
			{
				if (Json.Long(grade, "type") > type && count >= Json.Long(grade, "count"))
				{
					type = Json.Long(grade, "type");
				}
			}
			info["curCount"] = count;
			info["type"] = type;
			info["maxCount"] = VipService.NextCount(vip, type);
			return VipService.Answer(member);
		}

		private static JsonObject Equip(Call call)
		{
			Member member = call.Boxer;
			JsonObject vip = VipService.Vip(call, Json.Long(call.Body, "VIPID"));
			JsonObject info = VipService.Info(member, vip);
			if (Json.Long(info, "type") <= 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "VIP " + Json.Long(vip, "vipID") + " has no grade yet");
			}
			foreach (JsonObject other in Json.Objects(Json.List(member.Data, "VIP_INFO_LIST")))
			{
				other["IsEquip"] = other == info;
			}
			return VipService.Answer(member);
		}
	}
}
