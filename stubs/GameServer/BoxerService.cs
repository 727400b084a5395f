// Stands in for the game's server: the boxer's skills. The skills' prices are the seed's (skillTable: the skills with
// their category, parent skill and the parent's total level that unlocks them, their price in skill points and their
// three ability groups; each ability's price per level in skill points; the slots' prices; the reset's price), the
// same as the client's skill table. The member keeps PURCHASED_SKILLS [{SKILL_ID, ABILITY_LEVEL_1..3,
// UPGRADE_STATUS}], SKILL_SLOTS [{SKILL_PRESET_IDX, SLOT_IDX, SKILL_ID (-1 empty)}] and WEALTH_DATA.SKILL_POINT.
//   Skill/requestPurchaseSkill SKILL_ID -> SKILL_DATA, WEALTH_DATA, USER_DATA: an unlocked skill bought with points.
//   Skill/requestUpdateSkillAbility SKILL_ID, ABILITY_ID_1..3, ABILITY_1..3_INCREASE_VALUE -> SKILL_DATA,
//     WEALTH_DATA, USER_DATA: each named ability's group raised by its increase, the levels paid with points.
//   Skill/requestPurchaseSlot SLOT_IDX -> USER_DATA, WEALTH_DATA: the next slot bought (at its price) in every preset.
//   Skill/requestEquipSkill SKILL_ID, SLOT_IDX, SKILL_PRESET_IDX -> SLOT_DATA: an owned skill put in an open slot
//     (out of the slot it was in); the stance slot takes only a stance and a stance only that slot.
//   Skill/requestUnEquipSkill SLOT_IDX, SKILL_PRESET_IDX -> SLOT_DATA: the slot emptied.
//   Skill/RequestResetSkill SKILL_CATEGORY -> SKILL_PURCHASED_DATA, SKILL_SLOT_DATA, WEALTH_DATA, USER_DATA: the
//     category's skills given back for the points spent on them (price and ability levels), taken out of the slots;
//     the reset's price paid.
//   GameItem/requestItemEquip ITEM_SN, COSTUME_TYPE -> RESULT_ITEM {sn, id, ItemValue}: an owned costume (of
//     USER_INVENTORY) worn in place of the worn one of its type (EQUIPPED_COSTUMES); the types are the seed's
//     (costumeTypes: item id -> the client's CostumeType number, as its costume table has them).
//   GameItem/requestItemEquipAll EQUIP_LIST [{itemsn, itemType}] -> (nothing): each piece worn so.
//   GameItem/requestItemColorUpdate ITEM_SN, COSTUME_COLOR -> RESULT_ITEM {sn, id, ItemValue, COSTUME_COLOR}: an owned
//     costume's colour kept (on the item and on its worn copy).
//   FaceInfo/UpdateFaceInfo FACE_ITEM_ID, HAIR_ITEM_ID, MUSTACHE_ITEM_ID, ACC_ITEM_ID -> FACE_INFO_LIST: the parts the
//     member's owned face is worn with, kept (FACE_INFO_LIST [{Face_Item_ID, Hair_Item_ID, Mustache_Item_ID,
//     Acc_Item_ID}], 0 for a part not sent).
//   Coach/RequestCoachList -> COACH_LIST [{COACH_ID, NAME, TRAINABLE_STATS [{Stats_ID, Level}]}], COACH_STATUS_LIST:
//     the member's coaches and their trainings, as it keeps them.
//   GameItem/PurchaseStatReset PRODUCT_ID, COACH_ID -> USER_DATA, CURRENT_STAT {STAT_LIST}: the seed's stat reset
//     product (statReset: productId, price, the level a stat goes back to) bought, and the stats the member's coach
//     trains set back to that level; refused, and nothing charged, when they are all at that level already.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class BoxerService
	{
		/// <summary>
		/// The member hasn't the skill points the request spends.
		/// </summary>
		public const int NotEnoughSkillPoint = 2101;

		/// <summary>
		/// The skill, slot or ability isn't one the request may use (not owned, locked, not open, at its last level).
		/// </summary>
		public const int SkillNotAllowed = 2102;

		private const int EmptySkill = -1;
		private const int StanceSlot = 1;

		public static void Register(Routes routes)
		{
			routes.Post("Skill/requestPurchaseSkill", BoxerService.PurchaseSkill, changes: true);
			routes.Post("Skill/requestUpdateSkillAbility", BoxerService.UpdateAbility, changes: true);
			routes.Post("Skill/requestPurchaseSlot", BoxerService.PurchaseSlot, changes: true);
			routes.Post("Skill/requestEquipSkill", BoxerService.EquipSkill, changes: true);
			routes.Post("Skill/requestUnEquipSkill", BoxerService.UnEquipSkill, changes: true);
			routes.Post("Skill/RequestResetSkill", BoxerService.ResetSkill, changes: true);
			routes.Post("GameItem/requestItemEquip", BoxerService.EquipCostume, changes: true);
			routes.Post("GameItem/requestItemEquipAll", BoxerService.EquipCostumes, changes: true);
			routes.Post("FaceInfo/UpdateFaceInfo", BoxerService.UpdateFaceInfo, changes: true);
			routes.Post("GameItem/requestItemColorUpdate", BoxerService.UpdateCostumeColor, changes: true);
			routes.Post("Coach/RequestCoachList", BoxerService.CoachList);
			routes.Post("GameItem/PurchaseStatReset", BoxerService.StatReset, changes: true);
		}

		//--------------------------------------------------------------
		// The seed's skill table
		//--------------------------------------------------------------
		private static JsonObject Table(Call call)
		{
			return Json.Section(call.State.Doc, "skillTable");
		}

		private static JsonObject SkillData(Call call, long skillId)
		{
			JsonObject skill = Json.Find(Json.Array(BoxerService.Table(call), "skills"), "id", skillId);
			if (skill == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no skill " + skillId);
			}
			return skill;
		}

		/// <summary>
		/// The ability ids of a skill's group (1 to 3).
		/// </summary>
		private static List<long> Group(JsonObject skillData, int group)
		{
			List<long> ids = new List<long>();
			JsonArray groups = Json.Array(skillData, "groups");
			if (groups != null && group >= 1 && group <= groups.Count && groups[group - 1] is JsonArray list)
			{
				foreach (JsonNode id in list)
				{
					ids.Add(Json.Long(id));
				}
			}
			return ids;
		}

		/// <summary>
		/// The price in skill points of each level of an ability (level 1 first).
		/// </summary>
		private static JsonArray AbilityPrices(Call call, long abilityId)
		{
			return Json.Array(Json.Section(BoxerService.Table(call), "abilityPrices"), abilityId.ToString()) ?? new JsonArray();
		}

		/// <summary>
		/// The points a skill's group levels cost: the first ability's prices of levels 1 to level.
		/// </summary>
		private static long GroupCost(Call call, JsonObject skillData, int group, int level)
		{
			List<long> ids = BoxerService.Group(skillData, group);
			if (ids.Count == 0)
			{
				return 0;
			}
			JsonArray prices = BoxerService.AbilityPrices(call, ids[0]);
			long cost = 0;
			for (int i = 0; i < level && i < prices.Count; i++)
			{
				cost += Json.Long(prices[i]);
			}
			return cost;
		}

		//--------------------------------------------------------------
		// The member's skills
		//--------------------------------------------------------------
		private static JsonArray Skills(Member member)
		{
			return Json.List(member.Data, "PURCHASED_SKILLS");
		}

		private static JsonArray Slots(Member member)
		{
			return Json.List(member.Data, "SKILL_SLOTS");
		}

		private static JsonObject Wealth(Member member)
		{
			return Json.Section(member.Data, "WEALTH_DATA");
		}

		private static long SkillPoint(Member member)
		{
			return Json.Long(BoxerService.Wealth(member), "SKILL_POINT");
		}

		private static void SpendSkillPoint(Member member, long points)
		{
			long have = BoxerService.SkillPoint(member);
			if (have < points)
			{
				throw new ServerError(BoxerService.NotEnoughSkillPoint, "not enough skill points: " + have + " < " + points);
			}
			BoxerService.Wealth(member)["SKILL_POINT"] = have - points;
		}

		private static JsonObject OwnedSkill(Member member, long skillId)
		{
			return Json.Find(BoxerService.Skills(member), "SKILL_ID", skillId);
		}

		private static int Level(JsonObject owned, int group)
		{
			return Json.Int(owned, "ABILITY_LEVEL_" + group);
		}

		private static bool Unlocked(Call call, Member member, JsonObject skillData)
		{
			long parent = Json.Long(skillData, "parent");
			int unlockLevel = Json.Int(skillData, "unlockLevel");
			if (parent == 0)
			{
				return member.Level >= unlockLevel;
			}
			JsonObject owned = BoxerService.OwnedSkill(member, parent);
			if (owned == null)
			{
				return false;
			}
			return BoxerService.Level(owned, 1) + BoxerService.Level(owned, 2) + BoxerService.Level(owned, 3) >= unlockLevel;
		}

		private static JsonObject Slot(Member member, long presetIdx, long slotIdx)
		{
			foreach (JsonObject slot in Json.Objects(BoxerService.Slots(member)))
			{
				if (Json.Long(slot, "SKILL_PRESET_IDX") == presetIdx && Json.Long(slot, "SLOT_IDX") == slotIdx)
				{
					return slot;
				}
			}
			return null;
		}

		private static JsonObject WealthAnswer(Member member)
		{
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["WEALTH_DATA"] = Json.CopyObject(BoxerService.Wealth(member));
			return answer;
		}

		//--------------------------------------------------------------
		// Requests
		//--------------------------------------------------------------
		private static JsonObject PurchaseSkill(Call call)
		{
			Member member = call.Member;
			long skillId = Json.Long(call.Body, "SKILL_ID");
			JsonObject skillData = BoxerService.SkillData(call, skillId);
			if (BoxerService.OwnedSkill(member, skillId) != null)
			{
				throw new ServerError(BoxerService.SkillNotAllowed, "skill " + skillId + " is owned already");
			}
			if (!BoxerService.Unlocked(call, member, skillData))
			{
				throw new ServerError(BoxerService.SkillNotAllowed, "skill " + skillId + " is locked");
			}
			BoxerService.SpendSkillPoint(member, Json.Long(skillData, "price"));

			JsonObject owned = Json.NewObject();
			owned["SKILL_ID"] = skillId;
			owned["ABILITY_LEVEL_1"] = 0;
			owned["ABILITY_LEVEL_2"] = 0;
			owned["ABILITY_LEVEL_3"] = 0;
			owned["UPGRADE_STATUS"] = 0;
			BoxerService.Skills(member).Add(owned);

			JsonObject answer = BoxerService.WealthAnswer(member);
			answer["SKILL_DATA"] = Json.CopyObject(owned);
			return answer;
		}

		private static JsonObject UpdateAbility(Call call)
		{
			Member member = call.Member;
			long skillId = Json.Long(call.Body, "SKILL_ID");
			JsonObject skillData = BoxerService.SkillData(call, skillId);
			JsonObject owned = BoxerService.OwnedSkill(member, skillId);
			if (owned == null)
			{
				throw new ServerError(BoxerService.SkillNotAllowed, "skill " + skillId + " is not owned");
			}

			// The new level of each group an ability of the request names; what the levels cost.
			int[] levels = { 0, BoxerService.Level(owned, 1), BoxerService.Level(owned, 2), BoxerService.Level(owned, 3) };
			long cost = 0;
			for (int n = 1; n <= 3; n++)
			{
				long abilityId = Json.Long(call.Body, "ABILITY_ID_" + n);
				int increase = Json.Int(call.Body, "ABILITY_" + n + "_INCREASE_VALUE");
				if (increase <= 0 || abilityId <= 0)
				{
					continue;
				}
				int group = 0;
				for (int g = 1; g <= 3 && group == 0; g++)
				{
					if (BoxerService.Group(skillData, g).Contains(abilityId))
					{
						group = g;
					}
				}
				if (group == 0)
				{
					throw new ServerError(BoxerService.SkillNotAllowed, "skill " + skillId + " has no ability " + abilityId);
				}
				int maxLevel = BoxerService.AbilityPrices(call, abilityId).Count;
				if (levels[group] + increase > maxLevel)
				{
					throw new ServerError(BoxerService.SkillNotAllowed, "ability " + abilityId + " has " + maxLevel + " levels");
				}
				cost += BoxerService.GroupCost(call, skillData, group, levels[group] + increase) - BoxerService.GroupCost(call, skillData, group, levels[group]);
				levels[group] += increase;
			}
			BoxerService.SpendSkillPoint(member, cost);
			for (int g = 1; g <= 3; g++)
			{
				owned["ABILITY_LEVEL_" + g] = levels[g];
			}

			JsonObject answer = BoxerService.WealthAnswer(member);
			answer["SKILL_DATA"] = Json.CopyObject(owned);
			return answer;
		}

		private static JsonObject PurchaseSlot(Call call)
		{
			Member member = call.Member;
			long slotIdx = Json.Long(call.Body, "SLOT_IDX");
			JsonObject slotData = Json.Find(Json.Array(BoxerService.Table(call), "slots"), "slotIdx", slotIdx);
			if (slotData == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no skill slot " + slotIdx);
			}

			// The presets the member has; each gets the slot.
			List<long> presets = new List<long>();
			foreach (JsonObject slot in Json.Objects(BoxerService.Slots(member)))
			{
				long preset = Json.Long(slot, "SKILL_PRESET_IDX");
				if (!presets.Contains(preset))
				{
					presets.Add(preset);
				}
				if (Json.Long(slot, "SLOT_IDX") == slotIdx)
				{
					throw new ServerError(BoxerService.SkillNotAllowed, "skill slot " + slotIdx + " is open already");
				}
			}
			member.Pay(Json.String(slotData, "priceType", Member.PriceCash), Json.Long(slotData, "price"));
			foreach (long preset in presets)
			{
				JsonObject slot = Json.NewObject();
				slot["SKILL_PRESET_IDX"] = preset;
				slot["SLOT_IDX"] = slotIdx;
				slot["SKILL_ID"] = BoxerService.EmptySkill;
				BoxerService.Slots(member).Add(slot);
			}
			return BoxerService.WealthAnswer(member);
		}

		private static JsonObject EquipSkill(Call call)
		{
			Member member = call.Member;
			long skillId = Json.Long(call.Body, "SKILL_ID");
			long slotIdx = Json.Long(call.Body, "SLOT_IDX");
			long presetIdx = Json.Long(call.Body, "SKILL_PRESET_IDX");
			JsonObject skillData = BoxerService.SkillData(call, skillId);
			if (BoxerService.OwnedSkill(member, skillId) == null)
			{
				throw new ServerError(BoxerService.SkillNotAllowed, "skill " + skillId + " is not owned");
			}
			JsonObject slot = BoxerService.Slot(member, presetIdx, slotIdx);
			if (slot == null)
			{
				throw new ServerError(BoxerService.SkillNotAllowed, "skill slot " + slotIdx + " of preset " + presetIdx + " is not open");
			}
			if (Json.Bool(skillData, "stance") != (slotIdx == BoxerService.StanceSlot))
			{
				throw new ServerError(BoxerService.SkillNotAllowed, "skill " + skillId + " doesn't go in slot " + slotIdx);
			}

			// A skill is in one slot of a preset at a time.
			foreach (JsonObject other in Json.Objects(BoxerService.Slots(member)))
			{
				if (Json.Long(other, "SKILL_PRESET_IDX") == presetIdx && Json.Long(other, "SKILL_ID") == skillId)
				{
					other["SKILL_ID"] = BoxerService.EmptySkill;
				}
			}
			slot["SKILL_ID"] = skillId;

			JsonObject answer = Json.NewObject();
			answer["SLOT_DATA"] = Json.CopyObject(slot);
			return answer;
		}

		private static JsonObject UnEquipSkill(Call call)
		{
			Member member = call.Member;
			long slotIdx = Json.Long(call.Body, "SLOT_IDX");
			long presetIdx = Json.Long(call.Body, "SKILL_PRESET_IDX");
			JsonObject slot = BoxerService.Slot(member, presetIdx, slotIdx);
			if (slot == null)
			{
				throw new ServerError(BoxerService.SkillNotAllowed, "skill slot " + slotIdx + " of preset " + presetIdx + " is not open");
			}
			slot["SKILL_ID"] = BoxerService.EmptySkill;

			JsonObject answer = Json.NewObject();
			answer["SLOT_DATA"] = Json.CopyObject(slot);
			return answer;
		}

		private static JsonObject ResetSkill(Call call)
		{
			Member member = call.Member;
			long category = Json.Long(call.Body, "SKILL_CATEGORY");
			JsonObject price = Json.Section(BoxerService.Table(call), "resetPrice");
			member.Pay(Json.String(price, "priceType", Member.PriceCash), Json.Long(price, "price"));

			// The category's skills and the points spent on them.
			long refund = 0;
			List<long> reset = new List<long>();
			JsonArray skills = BoxerService.Skills(member);
			for (int i = skills.Count - 1; i >= 0; i--)
			{
				JsonObject owned = (JsonObject)skills[i];
				long skillId = Json.Long(owned, "SKILL_ID");
				JsonObject skillData = Json.Find(Json.Array(BoxerService.Table(call), "skills"), "id", skillId);
				if (skillData == null || Json.Long(skillData, "category") != category)
				{
					continue;
				}
				refund += Json.Long(skillData, "price");
				for (int g = 1; g <= 3; g++)
				{
					refund += BoxerService.GroupCost(call, skillData, g, BoxerService.Level(owned, g));
				}
				reset.Add(skillId);
				skills.RemoveAt(i);
			}
			foreach (JsonObject slot in Json.Objects(BoxerService.Slots(member)))
			{
				if (reset.Contains(Json.Long(slot, "SKILL_ID")))
				{
					slot["SKILL_ID"] = BoxerService.EmptySkill;
				}
			}
			BoxerService.Wealth(member)["SKILL_POINT"] = BoxerService.SkillPoint(member) + refund;

			JsonObject answer = BoxerService.WealthAnswer(member);
			answer["SKILL_PURCHASED_DATA"] = Json.Copy(skills);
			answer["SKILL_SLOT_DATA"] = Json.Copy(BoxerService.Slots(member));
			return answer;
		}

		//--------------------------------------------------------------
		// Costumes
		//--------------------------------------------------------------

		/// <summary>
		/// The member's owned costume worn in place of the worn one of its type (one of each type is worn).
		/// </summary>
		private static JsonObject Wear(Call call, Member member, long sn, long costumeType)
		{
			JsonObject item = Json.Find(Json.Array(member.Data, "USER_INVENTORY"), "sn", sn);
			if (item == null)
			{
				throw new ServerError(BoxerService.SkillNotAllowed, "no costume " + sn + " in the inventory");
			}
			long type = BoxerService.CostumeType(call, Json.Long(item, "id"));
			if (type != costumeType)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "costume " + sn + " is of type " + type + ", not " + costumeType);
			}
			JsonArray worn = Json.List(member.Data, "EQUIPPED_COSTUMES");
			for (int i = worn.Count - 1; i >= 0; i--)
			{
				JsonObject other = (JsonObject)worn[i];
				if (Json.Long(other, "sn") == sn || BoxerService.CostumeType(call, Json.Long(other, "id")) == type)
				{
					worn.RemoveAt(i);
				}
			}
			worn.Add(Json.CopyObject(item));
			return item;
		}

		/// <summary>
		/// A costume's type (the client's CostumeType number) by its item id, from the seed's costumeTypes; -1 for
		/// one it doesn't name.
		/// </summary>
		private static long CostumeType(Call call, long itemId)
		{
			return Json.Long(Json.Section(call.State.Doc, "costumeTypes"), itemId.ToString(), -1);
		}

		private static JsonObject EquipCostume(Call call)
		{
			Member member = call.Member;
			JsonObject item = BoxerService.Wear(call, member, Json.Long(call.Body, "ITEM_SN"), Json.Long(call.Body, "COSTUME_TYPE"));
			JsonObject answer = Json.NewObject();
			answer["RESULT_ITEM"] = Json.CopyObject(item);
			return answer;
		}

		private static JsonObject EquipCostumes(Call call)
		{
			Member member = call.Member;
			foreach (JsonObject piece in Json.Objects(Json.Array(call.Body, "EQUIP_LIST")))
			{
				BoxerService.Wear(call, member, Json.Long(piece, "itemsn"), Json.Long(piece, "itemType"));
			}
			return Json.NewObject();
		}

		private static JsonObject UpdateCostumeColor(Call call)
		{
			long sn = Json.Long(call.Body, "ITEM_SN");
			JsonObject item = Json.Find(Json.Array(call.Member.Data, "USER_INVENTORY"), "sn", sn);
			if (item == null || BoxerService.CostumeType(call, Json.Long(item, "id")) < 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no costume " + sn + " in the inventory");
			}
			item["COSTUME_COLOR"] = Json.Int(call.Body, "COSTUME_COLOR");
			JsonObject worn = Json.Find(Json.List(call.Member.Data, "EQUIPPED_COSTUMES"), "sn", sn);
			if (worn != null)
			{
				worn["COSTUME_COLOR"] = item["COSTUME_COLOR"].DeepClone();
			}
			JsonObject answer = Json.NewObject();
			answer["RESULT_ITEM"] = Json.CopyObject(item);
			return answer;
		}

		private static JsonObject UpdateFaceInfo(Call call)
		{
			Member member = call.Member;
			long faceId = Json.Long(call.Body, "FACE_ITEM_ID");
			if (Json.Find(Json.List(member.Data, "USER_INVENTORY"), "id", faceId) == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no face " + faceId + " owned");
			}
			JsonArray faces = Json.List(member.Data, "FACE_INFO_LIST");
			JsonObject face = Json.Find(faces, "Face_Item_ID", faceId);
			if (face == null)
			{
				face = Json.NewObject();
				face["Face_Item_ID"] = faceId;
				faces.Add(face);
			}
			face["Hair_Item_ID"] = Json.Long(call.Body, "HAIR_ITEM_ID");
			face["Mustache_Item_ID"] = Json.Long(call.Body, "MUSTACHE_ITEM_ID");
			face["Acc_Item_ID"] = Json.Long(call.Body, "ACC_ITEM_ID");
			JsonObject answer = Json.NewObject();
			answer["FACE_INFO_LIST"] = Json.Copy(faces);
			return answer;
		}

		//--------------------------------------------------------------
		// Coaches
		//--------------------------------------------------------------
		private static JsonObject CoachList(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["COACH_LIST"] = Json.Copy(Json.List(call.Member.Data, "COACH_LIST"));
			answer["COACH_STATUS_LIST"] = Json.Copy(Json.List(call.Member.Data, "COACH_STATUS_LIST"));
			return answer;
		}

		private static JsonObject StatReset(Call call)
		{
			Member member = call.Member;
			JsonObject product = Json.Section(call.State.Doc, "statReset");
			long productId = Json.Long(call.Body, "PRODUCT_ID");
			if (productId != Json.Long(product, "productId"))
			{
				throw new ServerError(ErrorCode.ProductNotFound, "no stat reset product " + productId);
			}
			long coachId = Json.Long(call.Body, "COACH_ID");
			JsonObject coach = Json.Find(Json.Array(member.Data, "COACH_LIST"), "COACH_ID", coachId);
			if (coach == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no coach " + coachId);
			}
			int baseLevel = Json.Int(product, "baseLevel", 1);
			JsonArray stats = Json.List(Json.Section(member.Data, "PLAYER_STAT"), "STAT_LIST");
			List<JsonObject> reset = new List<JsonObject>();
			foreach (JsonObject trained in Json.Objects(Json.Array(coach, "TRAINABLE_STATS")))
			{
				string statId = Json.String(trained, "Stats_ID");
				foreach (JsonObject stat in Json.Objects(stats))
				{
					if (Json.String(stat, "STAT_ID") == statId && Json.Int(stat, "STAT_LEVEL") > baseLevel)
					{
						reset.Add(stat);
					}
				}
			}
			// Stats already at their base level: nothing to reset, nothing charged.
			if (reset.Count == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "coach " + coachId + "'s stats are at level " + baseLevel);
			}
			member.Pay(Json.String(product, "priceType", Member.PriceCash), Json.Long(product, "price"));
			foreach (JsonObject stat in reset)
			{
				stat["STAT_LEVEL"] = baseLevel;
			}

			JsonObject answer = CharacterService.UserAnswer(member);
			answer["CURRENT_STAT"] = Json.CopyObject(Json.Section(member.Data, "PLAYER_STAT"));
			return answer;
		}
	}
}
