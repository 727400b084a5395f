// Stands in for the game's server: the member's gear (GEAR_LIST: gloves and armour, each {sn, id, level, Exp,
// NotMaterial, LimitBreak, MainOption_ID, Option1_ID, Option1_LvIdx ... Option4_LvIdx}) and its gear slots
// (EQUIPPED_GEAR_SLOT: {SLOT_IDX, GLOVE_SN, MAIN_SLOT}). The rules are the seed's "gear" section: the gear's grade,
// top level, grade-up target and line by id (items), the level-up steps (upgrade: experience a material gives and
// gold a material costs by grade and level; levelExp the experience of a level), and the prices the client's
// GameCustomTable names (sellPrice, dismantleCount, gradeUpPrice, combinePrice, optionChangePrice,
// optionValueChangePrice), the option groups a re-roll draws from (options), the inventory expansions (inventory).
//   GameItem/requestGears -> MY_GEARS (the member's gear)
//   GameItem/requestUpdateGearSlot SLOT_IDX, GEAR_SN -> CHANGED_GEAR_SLOT: the gear goes into the slot (out of the
//     slot it was in); slot 2 is the main glove's (the client's GloveMainSlotIndex); gloves in the cost slots (2 to
//     4) may not weigh (grades) more than USER_DATA GLOVE_EQUIP_COST (error 45004)
//   GameItem/requestReleaseGearSlot SLOT_IDX -> CHANGED_GEAR_SLOT (GLOVE_SN 0), USER_DATA: the main slot stays
//   GameItem/requestChangeGearNotMaterial GEAR_SN, NOT_MATERIAL -> CHANGED_GEAR: the lock against use as material
//   Character/RequestLogChangeGlove USER_LEVEL, BEFORE_GLOVE_ID, BEFORE_GLOVE_LEVEL, AFTER_GLOVE_ID,
//     AFTER_GLOVE_LEVEL -> kept in the member's record (GLOVE_CHANGE_LOG)
//   GameItem/requestGearSell GEAR_SN_LIST[] -> USER_DATA: the gear goes, sellPrice x grade x level gold a gear
//   GameItem/requestDismantleGear GEAR_SN_LIST[] -> CONSUME_RESULT (the material stack), USER_DATA: the gear goes,
//     dismantleCount x grade of the dismantle material a gear
//   GameItem/requestGearLevelup TARGET_ITEM_SN, MATERIAL_ITEM_SN[], PRICE_TYPE -> RESULT_GEAR, USER_DATA,
//     PLAY_LOG_LIST: the materials go (not the equipped, not the locked), their experience goes to the target
//     (the step's exp x the material's level), levelExp a level up to its top level; the target's step price a
//     material (gold, or cash at the shop's goldPerCash)
//   GameItem/requestGearGradeUp GRADEUP_ITEM_SN -> RESULT_DATA {resultGear, materialList[{materialID,
//     materialCount}]}, USER_DATA: a top-level gear becomes its grade-up gear (level 1, options kept), for
//     gradeUpPrice x grade gold and its grade's materials (gradeUpMaterials); the slot keeps it
//   GameItem/requestGearCombine TARGET_ITEM_SN, MATERIAL_ITEM_SN -> RESULT_DATA {isSuccess, resultGlove},
//     USER_DATA: two gloves make a new one (the target's grade-up glove when the grade goes up, its chance falling
//     by combineRarityUpRate a grade of the material, else a glove of the target's id at level 1), for
//     combinePrice x both grades gold; the two go
//   GameItem/requestChangeGearOption CHANGE_GEAR_SN, PRICE_IS_CASH, ONLY_VALUE -> CHANGED_GEAR, CONSUME_RESULT
//     (the dismantle material stack), USER_DATA: new level indexes for the options (ONLY_VALUE), else new options
//     of their groups; each spends the gear's dismantle worth (dismantleCount x grade) of the dismantle material,
//     and new values optionValueChangePrice x grade cash, new options optionChangePrice x grade gold (or, with
//     PRICE_IS_CASH, its worth in cash at the shop's goldPerCash), as the client's GetGearOptionChangePrice
//   GameItem/PurchaseInventory IS_SHOP_PURCHASED -> USER_DATA: INVENTORY_MAX_COUNT grows by the next expansion,
//     for its cash price
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class GearService
	{
		/// <summary>
		/// The client's GLOVE_COST_OVER: the gloves in the cost slots weigh more than the member may carry.
		/// </summary>
		public const int GloveCostOver = 45004;

		public const int NoGear = 45001;

		public const int GearInUse = 45002;

		public const int NotAllowed = 45003;

		/// <summary>
		/// The client's GloveMainSlotIndex: the glove in this slot is the main glove.
		/// </summary>
		private const int MainSlot = 2;

		private const int FirstCostSlot = 2;

		private const int LastCostSlot = 4;

		public static void Register(Routes routes)
		{
			routes.Post("GameItem/requestGears", GearService.Gears);
			routes.Post("GameItem/requestUpdateGearSlot", GearService.UpdateSlot, changes: true);
			routes.Post("GameItem/requestReleaseGearSlot", GearService.ReleaseSlot, changes: true);
			routes.Post("GameItem/requestChangeGearNotMaterial", GearService.NotMaterial, changes: true);
			routes.Post("Character/RequestLogChangeGlove", GearService.LogChangeGlove, changes: true);
			routes.Post("GameItem/requestGearSell", GearService.Sell, changes: true);
			routes.Post("GameItem/requestDismantleGear", GearService.Dismantle, changes: true);
			routes.Post("GameItem/requestGearLevelup", GearService.LevelUp, changes: true);
			routes.Post("GameItem/requestGearGradeUp", GearService.GradeUp, changes: true);
			routes.Post("GameItem/requestGearCombine", GearService.Combine, changes: true);
			routes.Post("GameItem/requestChangeGearOption", GearService.ChangeOption, changes: true);
			routes.Post("GameItem/PurchaseInventory", GearService.PurchaseInventory, changes: true);
		}

		//--------------------------------------------------------------
		// The member's gear and the rules
		//--------------------------------------------------------------
		private static JsonObject Rules(Call call)
		{
			return Json.Section(call.State.Doc, "gear");
		}

		private static JsonArray GearList(Member member)
		{
			return Json.List(member.Data, "GEAR_LIST");
		}

		private static JsonArray Slots(Member member)
		{
			return Json.List(member.Data, "EQUIPPED_GEAR_SLOT");
		}

		private static JsonObject Gear(Member member, long sn)
		{
			JsonObject gear = sn > 0 ? Json.Find(GearService.GearList(member), "sn", sn) : null;
			if (gear == null)
			{
				throw new ServerError(GearService.NoGear, "no gear " + sn);
			}
			return gear;
		}

		/// <summary>
		/// The seed's row of a gear id: {id, rarity, maxLevel, gradeUpId, type, options[group ids]}.
		/// </summary>
		internal static JsonObject Item(Call call, long id)
		{
			JsonObject item = Json.Find(Json.Array(GearService.Rules(call), "items"), "id", id);
			if (item == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no gear id " + id);
			}
			return item;
		}

		public static bool IsGear(Call call, long id)
		{
			return Json.Find(Json.Array(GearService.Rules(call), "items"), "id", id) != null;
		}

		private static int Rarity(Call call, JsonObject gear)
		{
			return Json.Int(GearService.Item(call, Json.Long(gear, "id")), "rarity", 1);
		}

		private static JsonObject SlotOf(Member member, long sn)
		{
			foreach (JsonObject slot in Json.Objects(GearService.Slots(member)))
			{
				if (Json.Long(slot, "GLOVE_SN") == sn)
				{
					return slot;
				}
			}
			return null;
		}

		private static bool IsEquipped(Member member, long sn)
		{
			return GearService.SlotOf(member, sn) != null;
		}

		private static long Price(Call call, string key, long times)
		{
			return (long)Math.Round(Json.Double(GearService.Rules(call), key) * times);
		}

		internal static List<long> SnList(Call call, string key)
		{
			List<long> sns = new List<long>();
			foreach (JsonNode node in Json.Array(call.Body, key) ?? new JsonArray())
			{
				long sn = Json.Long(node);
				if (!sns.Contains(sn))
				{
					sns.Add(sn);
				}
			}
			return sns;
		}

		/// <summary>
		/// Gear that may go (sold, dismantled, fed as material): the member's, not in a slot, not locked.
		/// </summary>
		internal static JsonObject Spare(Member member, long sn)
		{
			JsonObject gear = GearService.Gear(member, sn);
			if (GearService.IsEquipped(member, sn))
			{
				throw new ServerError(GearService.GearInUse, "gear " + sn + " is equipped");
			}
			if (Json.Bool(gear, "NotMaterial"))
			{
				throw new ServerError(GearService.GearInUse, "gear " + sn + " is locked");
			}
			return gear;
		}

		internal static void Remove(Member member, JsonObject gear)
		{
			GearService.GearList(member).Remove(gear);
		}

		/// <summary>
		/// A new gear of an id at level 1 with a first draw of options from its groups.
		/// </summary>
		public static JsonObject NewGear(Call call, Member member, long id, Random random)
		{
			JsonObject gear = Json.NewObject();
			gear["sn"] = member.NextSerial();
			gear["id"] = id;
			gear["level"] = 1;
			gear["Exp"] = 0;
			gear["NotMaterial"] = false;
			gear["LimitBreak"] = 0;
			GearService.DrawOptions(call, gear, random, false);
			GearService.GearList(member).Add(gear);
			return gear;
		}

		/// <summary>
		/// A reward given: a game item ("I") that is a gear is a new gear, answered with the gear's fields as the
		/// client's GameItemReward reads them; any other reward as Rewards.Give.
		/// </summary>
		public static JsonObject Give(Call call, Member member, string type, long id, long value)
		{
			if (type != "I" || !GearService.IsGear(call, id))
			{
				return Rewards.Give(member, type, id, value);
			}
			JsonObject gear = GearService.NewGear(call, member, id, System.Random.Shared);
			JsonObject reward = Json.CopyObject(gear);
			reward["TYPE"] = type;
			reward["ID"] = id;
			reward["VALUE"] = 1;
			reward["InventorySN"] = Json.Long(gear, "sn");
			reward["PurchaseTime"] = GameState.Now;
			return reward;
		}

		private static JsonObject Answer(Member member)
		{
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			return answer;
		}

		//--------------------------------------------------------------
		// Options
		//--------------------------------------------------------------
		private static readonly string[] OptionKeys = { "Option1", "Option2", "Option3", "Option4" };

		/// <summary>
		/// Draws the gear's options: with onlyValue, new level indexes for the options it has; else, from each of
		/// its groups (the seed's options: {group: [{id, levels}]}), an option of the group and a level index.
		/// The first group gives the main option (MainOption_ID, whose level follows the gear's), the others the
		/// options 1 to 4.
		/// </summary>
		private static void DrawOptions(Call call, JsonObject gear, Random random, bool onlyValue)
		{
			JsonObject item = GearService.Item(call, Json.Long(gear, "id"));
			JsonObject groups = Json.Object(GearService.Rules(call), "options");
			List<long> groupIds = new List<long>();
			foreach (JsonNode node in Json.Array(item, "optionGroups") ?? new JsonArray())
			{
				groupIds.Add(Json.Long(node));
			}
			for (int i = 0; i < groupIds.Count && i <= GearService.OptionKeys.Length; i++)
			{
				JsonArray group = groups != null ? Json.Array(groups, groupIds[i].ToString()) : null;
				if (group == null || group.Count == 0)
				{
					continue;
				}
				string key = i == 0 ? "MainOption" : GearService.OptionKeys[i - 1];
				JsonObject option = null;
				if (onlyValue)
				{
					option = Json.Find(group, "id", Json.Long(gear, key + "_ID"));
				}
				if (option == null)
				{
					if (onlyValue)
					{
						continue;
					}
					option = (JsonObject)group[random.Next(group.Count)];
				}
				gear[key + "_ID"] = Json.Long(option, "id");
				if (i > 0)
				{
					gear[key + "_LvIdx"] = random.Next(1, Math.Max(1, Json.Int(option, "levels", 1)) + 1);
				}
			}
		}

		//--------------------------------------------------------------
		// Requests
		//--------------------------------------------------------------
		private static JsonObject Gears(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["MY_GEARS"] = Json.Copy(GearService.GearList(call.Boxer));
			return answer;
		}

		/// <summary>
		/// The grades of the gloves in the cost slots, with another gear in the slot given.
		/// </summary>
		private static int GloveCost(Call call, Member member, int slotIdx, JsonObject gear)
		{
			int cost = 0;
			for (int i = GearService.FirstCostSlot; i <= GearService.LastCostSlot; i++)
			{
				JsonObject inSlot = null;
				if (i == slotIdx)
				{
					inSlot = gear;
				}
				else
				{
					JsonObject slot = Json.Find(GearService.Slots(member), "SLOT_IDX", i);
					long sn = slot != null ? Json.Long(slot, "GLOVE_SN") : 0;
					inSlot = sn > 0 ? Json.Find(GearService.GearList(member), "sn", sn) : null;
				}
				if (inSlot != null)
				{
					cost += GearService.Rarity(call, inSlot);
				}
			}
			return cost;
		}

		private static JsonObject UpdateSlot(Call call)
		{
			Member member = call.Boxer;
			int slotIdx = Json.Int(call.Body, "SLOT_IDX", -1);
			long sn = Json.Long(call.Body, "GEAR_SN");
			JsonObject gear = GearService.Gear(member, sn);
			if (slotIdx < 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no SLOT_IDX");
			}
			if (slotIdx >= GearService.FirstCostSlot && slotIdx <= GearService.LastCostSlot)
			{
				int cost = GearService.GloveCost(call, member, slotIdx, gear);
				int max = Json.Int(member.User, "GLOVE_EQUIP_COST");
				if (cost > max)
				{
					throw new ServerError(GearService.GloveCostOver, "glove cost " + cost + " over " + max);
				}
			}
			JsonObject slot = Json.Find(GearService.Slots(member), "SLOT_IDX", slotIdx);
			JsonObject before = GearService.SlotOf(member, sn);
			if (before != null && before != slot)
			{
				if (Json.Bool(before, "MAIN_SLOT"))
				{
					throw new ServerError(GearService.GearInUse, "gear " + sn + " is the main glove");
				}
				before["GLOVE_SN"] = 0;
			}
			if (slot == null)
			{
				slot = Json.NewObject();
				slot["SLOT_IDX"] = slotIdx;
				slot["MAIN_SLOT"] = slotIdx == GearService.MainSlot;
				GearService.Slots(member).Add(slot);
			}
			slot["GLOVE_SN"] = sn;
			JsonObject answer = Json.NewObject();
			answer["CHANGED_GEAR_SLOT"] = Json.CopyObject(slot);
			return answer;
		}

		private static JsonObject ReleaseSlot(Call call)
		{
			Member member = call.Boxer;
			int slotIdx = Json.Int(call.Body, "SLOT_IDX", -1);
			JsonObject slot = Json.Find(GearService.Slots(member), "SLOT_IDX", slotIdx);
			if (slot == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no slot " + slotIdx);
			}
			if (Json.Bool(slot, "MAIN_SLOT"))
			{
				throw new ServerError(GearService.NotAllowed, "the main glove stays");
			}
			slot["GLOVE_SN"] = 0;
			JsonObject answer = GearService.Answer(member);
			answer["CHANGED_GEAR_SLOT"] = Json.CopyObject(slot);
			return answer;
		}

		private static JsonObject NotMaterial(Call call)
		{
			Member member = call.Boxer;
			JsonObject gear = GearService.Gear(member, Json.Long(call.Body, "GEAR_SN"));
			gear["NotMaterial"] = Json.Bool(call.Body, "NOT_MATERIAL");
			JsonObject answer = Json.NewObject();
			answer["CHANGED_GEAR"] = Json.CopyObject(gear);
			return answer;
		}

		private static JsonObject LogChangeGlove(Call call)
		{
			JsonObject entry = Json.CopyObject(call.Body);
			entry["TIME"] = GameState.Now;
			Json.List(call.Boxer.Record, "GLOVE_CHANGE_LOG").Add(entry);
			return Json.NewObject();
		}

		private static JsonObject Sell(Call call)
		{
			Member member = call.Boxer;
			List<JsonObject> sold = new List<JsonObject>();
			long gold = 0;
			foreach (long sn in GearService.SnList(call, "GEAR_SN_LIST"))
			{
				JsonObject gear = GearService.Spare(member, sn);
				gold += GearService.Price(call, "sellPrice", GearService.Rarity(call, gear) * Math.Max(1, Json.Long(gear, "level", 1)));
				sold.Add(gear);
			}
			if (sold.Count == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no GEAR_SN_LIST");
			}
			foreach (JsonObject gear in sold)
			{
				GearService.Remove(member, gear);
			}
			member.Gold += gold;
			return GearService.Answer(member);
		}

		private static long DismantleMaterial(Call call)
		{
			return Json.Long(GearService.Rules(call), "dismantleMaterialId");
		}

		private static JsonObject Dismantle(Call call)
		{
			Member member = call.Boxer;
			List<JsonObject> gone = new List<JsonObject>();
			long count = 0;
			foreach (long sn in GearService.SnList(call, "GEAR_SN_LIST"))
			{
				JsonObject gear = GearService.Spare(member, sn);
				count += GearService.Price(call, "dismantleCount", GearService.Rarity(call, gear));
				gone.Add(gear);
			}
			if (gone.Count == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no GEAR_SN_LIST");
			}
			foreach (JsonObject gear in gone)
			{
				GearService.Remove(member, gear);
			}
			JsonObject stack = Rewards.AddItem(member, GearService.DismantleMaterial(call), count);
			JsonObject answer = GearService.Answer(member);
			answer["CONSUME_RESULT"] = Json.CopyObject(stack);
			return answer;
		}

		/// <summary>
		/// The level-up step of a grade and level: {rarity, level, exp, price}.
		/// </summary>
		private static JsonObject Step(Call call, int rarity, long level)
		{
			foreach (JsonObject step in Json.Objects(Json.Array(GearService.Rules(call), "upgrade")))
			{
				if (Json.Int(step, "rarity") == rarity && Json.Long(step, "level") == level)
				{
					return step;
				}
			}
			return null;
		}

		private static int TopLevel(Call call, JsonObject gear)
		{
			JsonObject item = GearService.Item(call, Json.Long(gear, "id"));
			return Json.Int(item, "maxLevel", 1) + Json.Int(gear, "LimitBreak") * Json.Int(GearService.Rules(call), "limitBreakLevels");
		}

		private static JsonObject LevelUp(Call call)
		{
			Member member = call.Boxer;
			JsonObject target = GearService.Gear(member, Json.Long(call.Body, "TARGET_ITEM_SN"));
			int rarity = GearService.Rarity(call, target);
			int top = GearService.TopLevel(call, target);
			if (Json.Long(target, "level", 1) >= top)
			{
				throw new ServerError(GearService.NotAllowed, "gear " + Json.Long(target, "sn") + " is at its top level");
			}
			List<JsonObject> materials = new List<JsonObject>();
			long exp = 0;
			foreach (long sn in GearService.SnList(call, "MATERIAL_ITEM_SN"))
			{
				if (sn == Json.Long(target, "sn"))
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "the target can't be its own material");
				}
				JsonObject material = GearService.Spare(member, sn);
				JsonObject step = GearService.Step(call, GearService.Rarity(call, material), Json.Long(material, "level", 1));
				exp += (step != null ? Json.Long(step, "exp") : 0) * Math.Max(1, Json.Long(material, "level", 1));
				materials.Add(material);
			}
			if (materials.Count == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no MATERIAL_ITEM_SN");
			}
			JsonObject targetStep = GearService.Step(call, rarity, Json.Long(target, "level", 1));
			long gold = (targetStep != null ? Json.Long(targetStep, "price") : 0) * materials.Count;
			if (Json.Bool(call.Body, "PRICE_IS_CASH"))
			{
				long goldPerCash = Math.Max(1, Json.Long(Json.Section(call.State.Doc, "shop"), "goldPerCash", 100));
				member.Pay(Member.PriceCash, (gold + goldPerCash - 1) / goldPerCash);
			}
			else
			{
				member.Pay(Member.PriceGold, gold);
			}
			foreach (JsonObject material in materials)
			{
				GearService.Remove(member, material);
			}

			long levelExp = Math.Max(1, Json.Long(GearService.Rules(call), "levelExp", 100));
			long level = Json.Long(target, "level", 1);
			long current = Json.Long(target, "Exp") + exp;
			while (current >= levelExp && level < top)
			{
				current -= levelExp;
				level++;
			}
			target["level"] = level;
			target["Exp"] = level >= top ? 0 : current;

			JsonObject answer = GearService.Answer(member);
			answer["RESULT_GEAR"] = Json.CopyObject(target);
			answer["PLAY_LOG_LIST"] = Json.Copy(Json.List(member.Data, "PLAY_LOG_LIST"));
			return answer;
		}

		private static JsonObject GradeUp(Call call)
		{
			Member member = call.Boxer;
			JsonObject gear = GearService.Gear(member, Json.Long(call.Body, "GRADEUP_ITEM_SN"));
			JsonObject item = GearService.Item(call, Json.Long(gear, "id"));
			long nextId = Json.Long(item, "gradeUpId");
			if (nextId == 0)
			{
				throw new ServerError(GearService.NotAllowed, "gear " + Json.Long(gear, "id") + " has no grade up");
			}
			if (Json.Long(gear, "level", 1) < GearService.TopLevel(call, gear))
			{
				throw new ServerError(GearService.NotAllowed, "the gear grades up at its top level");
			}
			int rarity = Json.Int(item, "rarity", 1);
			JsonArray inventory = Json.List(member.Data, "USER_INVENTORY");
			JsonArray needs = Json.Array(item, "gradeUpMaterials") ?? new JsonArray();
			foreach (JsonObject need in Json.Objects(needs))
			{
				JsonObject stack = Json.Find(inventory, "id", Json.Long(need, "id"));
				if (stack == null || Json.Long(stack, "ItemValue") < Json.Long(need, "count"))
				{
					throw new ServerError(GearService.NotAllowed, "not enough of material " + Json.Long(need, "id"));
				}
			}
			member.Pay(Member.PriceGold, GearService.Price(call, "gradeUpPrice", rarity));
			JsonArray materialList = new JsonArray();
			foreach (JsonObject need in Json.Objects(needs))
			{
				JsonObject stack = Json.Find(inventory, "id", Json.Long(need, "id"));
				stack["ItemValue"] = Json.Long(stack, "ItemValue") - Json.Long(need, "count");
				JsonObject material = Json.NewObject();
				material["materialID"] = Json.Long(need, "id");
				material["materialCount"] = Json.Long(stack, "ItemValue");
				materialList.Add(material);
			}
			// The gear becomes the next grade's: a new serial (the client adds it afresh), its slot follows.
			long oldSn = Json.Long(gear, "sn");
			long newSn = member.NextSerial();
			gear["sn"] = newSn;
			gear["id"] = nextId;
			gear["level"] = 1;
			gear["Exp"] = 0;
			gear["LimitBreak"] = 0;
			JsonObject slot = GearService.SlotOf(member, oldSn);
			if (slot != null)
			{
				slot["GLOVE_SN"] = newSn;
			}

			JsonObject result = Json.NewObject();
			result["resultGear"] = Json.CopyObject(gear);
			result["materialList"] = materialList;
			JsonObject answer = GearService.Answer(member);
			answer["RESULT_DATA"] = result;
			return answer;
		}

		private static JsonObject Combine(Call call)
		{
			Member member = call.Boxer;
			JsonObject target = GearService.Gear(member, Json.Long(call.Body, "TARGET_ITEM_SN"));
			long materialSn = Json.Long(call.Body, "MATERIAL_ITEM_SN");
			if (materialSn == Json.Long(target, "sn"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "a glove can't be combined with itself");
			}
			JsonObject material = GearService.Spare(member, materialSn);
			JsonObject targetItem = GearService.Item(call, Json.Long(target, "id"));
			int materialRarity = GearService.Rarity(call, material);
			member.Pay(Member.PriceGold, GearService.Price(call, "combinePrice", Json.Int(targetItem, "rarity", 1) + materialRarity));

			// The chance of a grade up: 100 less combineRarityUpRate a grade of the material (the client's
			// GetGloveCombineRarityUpRate).
			Random random = new Random();
			int rate = Math.Clamp(100 - (int)Math.Round(Json.Double(GearService.Rules(call), "combineRarityUpRate") * materialRarity), 0, 100);
			long nextId = Json.Long(targetItem, "gradeUpId");
			bool gradeUp = nextId != 0 && random.Next(100) < rate;

			JsonObject slot = GearService.SlotOf(member, Json.Long(target, "sn"));
			GearService.Remove(member, target);
			GearService.Remove(member, material);
			JsonObject result = GearService.NewGear(call, member, gradeUp ? nextId : Json.Long(target, "id"), random);
			if (slot != null)
			{
				slot["GLOVE_SN"] = Json.Long(result, "sn");
			}

			JsonObject data = Json.NewObject();
			data["isSuccess"] = gradeUp;
			data["resultGlove"] = Json.CopyObject(result);
			JsonObject answer = GearService.Answer(member);
			answer["RESULT_DATA"] = data;
			return answer;
		}

		private static JsonObject ChangeOption(Call call)
		{
			Member member = call.Boxer;
			JsonObject gear = GearService.Gear(member, Json.Long(call.Body, "CHANGE_GEAR_SN"));
			bool onlyValue = Json.Bool(call.Body, "ONLY_VALUE");
			int rarity = GearService.Rarity(call, gear);
			// Every change spends the gear's dismantle worth of the dismantle material (the client's
			// GetGearCanDismantleOCoinCount), then the price: new values optionValueChangePrice x grade cash (the
			// client's GetGearOptionChangePrice(true)); new options optionChangePrice x grade gold, or (PRICE_IS_CASH)
			// that gold's worth in cash.
			long need = GearService.Price(call, "dismantleCount", rarity);
			JsonObject stack = Json.Find(Json.List(member.Data, "USER_INVENTORY"), "id", GearService.DismantleMaterial(call));
			if (stack == null || Json.Long(stack, "ItemValue") < need)
			{
				throw new ServerError(GearService.NotAllowed, "not enough dismantle material: " + need);
			}
			if (onlyValue)
			{
				member.Pay(Member.PriceCash, GearService.Price(call, "optionValueChangePrice", rarity));
			}
			else
			{
				long gold = GearService.Price(call, "optionChangePrice", rarity);
				if (Json.Bool(call.Body, "PRICE_IS_CASH"))
				{
					long goldPerCash = Math.Max(1, Json.Long(Json.Section(call.State.Doc, "shop"), "goldPerCash", 100));
					member.Pay(Member.PriceCash, (gold + goldPerCash - 1) / goldPerCash);
				}
				else
				{
					member.Pay(Member.PriceGold, gold);
				}
			}
			stack["ItemValue"] = Json.Long(stack, "ItemValue") - need;
			GearService.DrawOptions(call, gear, new Random(), onlyValue);

			JsonObject answer = GearService.Answer(member);
			answer["CHANGED_GEAR"] = Json.CopyObject(gear);
			answer["CONSUME_RESULT"] = Json.CopyObject(stack);
			return answer;
		}

		private static JsonObject PurchaseInventory(Call call)
		{
			Member member = call.Boxer;
			long max = Json.Long(member.User, "INVENTORY_MAX_COUNT");
			JsonObject next = null;
			foreach (JsonObject tier in Json.Objects(Json.Array(GearService.Rules(call), "inventory")))
			{
				if (Json.Long(tier, "count") == max)
				{
					next = tier;
				}
			}
			if (next == null)
			{
				throw new ServerError(GearService.NotAllowed, "no inventory expansion after " + max);
			}
			member.Pay(Member.PriceCash, Json.Long(next, "price"));
			member.User["INVENTORY_MAX_COUNT"] = max + Json.Long(next, "delta");
			return GearService.Answer(member);
		}
	}
}
