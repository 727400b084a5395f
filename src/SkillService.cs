/*
 * Each static method packs its arguments into a JsonData request, posts it to a "Skill/..." route
 * through MaldivesUnityController.Instance.SendPacket, and handles the reply in a ResultListener
 * lambda. On success, the lambda deserializes the parts of the ack it needs and writes them into
 * the PCDataManager singleton. Most paths then fire AchievementManager hooks, so achievement
 * checks see the new data. The caller's delegate runs after local state is updated, on success and
 * on failure alike. No state is kept between calls, so the methods can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Skill;
using Marlboro.UserData;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using MaldivesUnity.Core.MaldivesWWW;

public class SkillService
{
    public delegate void OnPresetSkillList(MaldivesResult result);
    public delegate void OnPurchaseSlot(MaldivesResult result);
    /// <summary>
    /// Skill and slot callbacks receive null as the item whenever result.isSuccess is false, so
    /// handlers must check the result before using the item.
    /// </summary>
    public delegate void OnSkillAction(MaldivesResult result, SkillItem skill);
    public delegate void OnSlotChange(MaldivesResult result, SkillSlotItem slot);

    public delegate void OnResetSkillPoint(MaldivesResult result);

    /// <summary>
    /// Sends up to three ability id and increase pairs for one skill. Ids are narrowed to short and
    /// increases to byte, which wraps silently in C#'s default unchecked context: an increase of
    /// 300 is sent as 44 and an increase of -1 as 255.
    /// </summary>
    public static void AbilityUpdate(int skill_id, int id_1, int ability_increase_1, int id_2, int ability_increase_2, int id_3, int ability_increase_3, OnSkillAction resultAction)
    {
        JsonData req = new JsonData();
        req[KEYS.REQ.REQUEST_SKILL.SKILL_ID] = (short)skill_id;
        req[KEYS.REQ.REQUEST_SKILL.ABILITY_ID_1] = (short)id_1;
        req[KEYS.REQ.REQUEST_SKILL.ABILITY_1_INCREASE_VALUE] = (byte)ability_increase_1;
        req[KEYS.REQ.REQUEST_SKILL.ABILITY_ID_2] = (short)id_2;
        req[KEYS.REQ.REQUEST_SKILL.ABILITY_2_INCREASE_VALUE] = (byte)ability_increase_2;
        req[KEYS.REQ.REQUEST_SKILL.ABILITY_ID_3] = (short)id_3;
        req[KEYS.REQ.REQUEST_SKILL.ABILITY_3_INCREASE_VALUE] = (byte)ability_increase_3;

		MaldivesUnityController.Instance.SendPacket("Skill/requestUpdateSkillAbility", req, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
			{
				SkillItem updatedSkill = null;
				if (result.isSuccess)
				{
					// The profile is refreshed from the whole ack, then wealth and the updated
					// skill replace the local copies. The achievement hooks below run after these
					// steps, so they read the new values.
					MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

					PlayerWealth wealth = JsonMapper.ToObject<PlayerWealth>(ack[KEYS.RESPONSE_SKILL.WEALTH_DATA].ToJson());
					MonoSingleton<PCDataManager>.instance.InitPlayerWealth(wealth);

					updatedSkill = JsonMapper.ToObject<SkillItem>(ack[KEYS.RESPONSE_SKILL.SKILL_DATA].ToJson());
					MonoSingleton<PCDataManager>.instance.UpdateSkill(updatedSkill);
                    //post achievement
                    AchievementManager.OnRefreshSkill();
                    AchievementManager.OnAlarm();

                    // Play logs are optional in this reply and are refreshed only when present.
                    // The training achievement hook runs whether or not logs came back, followed
                    // by a second OnAlarm call.
                    if (ack.ContainsKey(KEYS.RESPONSE_MATCH.PLAY_LOG_LIST))
                    {
                        MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(MaldivesUnity.LitJson.JsonExtension.ParseArray<PlayLog>(ack[KEYS.RESPONSE_MATCH.PLAY_LOG_LIST]));
                    }
                    //post achievement
                    AchievementManager.OnRefreshSkillTraining();
                    AchievementManager.OnAlarm();
                }

                if (resultAction != null)
					resultAction(result, updatedSkill);
			}
			)
		);
    }

    /// <summary>
    /// On success, AddSkillSlot uses the captured slotIdx argument rather than anything read from
    /// the reply, so the local slot list records the index that was requested.
    /// </summary>
    public static void PurchaseSlot(byte slotIdx, OnPurchaseSlot resultAction)
    {
        JsonData req = new JsonData();
        req[KEYS.REQ.REQUEST_SKILL.SLOT_IDX] = slotIdx;

        MaldivesUnityController.Instance.SendPacket("Skill/requestPurchaseSlot", req, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
        {
            if (result.isSuccess)
            {
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                MonoSingleton<PCDataManager>.instance.AddSkillSlot(slotIdx);

                //post achievement
                AchievementManager.OnRefreshSkill();
                AchievementManager.OnAlarm();
            }

            if (resultAction != null)
                resultAction(result);
        }));
    }

    /// <summary>
    /// The preset index goes under the literal key "SKILL_PRESET_IDX" rather than a KEYS constant.
    /// On success, only the returned slot is written back with SetSkillSlot; profile, wealth and
    /// achievements are left untouched.
    /// </summary>
    public static void EquipSkill(int skill_id, int slot_idx, byte skillPresetId, OnSlotChange resultAction)
    {
        JsonData req = new JsonData();
        req[KEYS.REQ.REQUEST_SKILL.SKILL_ID] = (short)skill_id;
        req[KEYS.REQ.REQUEST_SKILL.SLOT_IDX] = (byte)slot_idx;
        req["SKILL_PRESET_IDX"] = skillPresetId;

        MaldivesUnityController.Instance.SendPacket("Skill/requestEquipSkill", req, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
        {
            SkillSlotItem updatedSlot = null;
            if (result.isSuccess)
            {
                updatedSlot = JsonMapper.ToObject<SkillSlotItem>(ack[KEYS.RESPONSE_SKILL.SLOT_DATA].ToJson());
                MonoSingleton<PCDataManager>.instance.SetSkillSlot(updatedSlot);
            }

            if (resultAction != null)
                resultAction(result, updatedSlot);
        }));
    }

    /// <summary>
    /// Identifies the slot by index and preset alone, with no skill id. On success, the reply's
    /// SLOT_DATA replaces the local slot exactly as in EquipSkill.
    /// </summary>
    public static void UnEquipSkill(int slot_idx, byte skillPresetId, OnSlotChange resultAction)
    {
        JsonData req = new JsonData();
        req[KEYS.REQ.REQUEST_SKILL.SLOT_IDX] = (byte)slot_idx;
        req["SKILL_PRESET_IDX"] = skillPresetId;

        MaldivesUnityController.Instance.SendPacket("Skill/requestUnEquipSkill", req, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
        {
            SkillSlotItem updatedSlot = null;
            if (result.isSuccess)
            {
                updatedSlot = JsonMapper.ToObject<SkillSlotItem>(ack[KEYS.RESPONSE_SKILL.SLOT_DATA].ToJson());
                MonoSingleton<PCDataManager>.instance.SetSkillSlot(updatedSlot);
            }

            if (resultAction != null)
                resultAction(result, updatedSlot);
        }));
    }

    /// <summary>
    /// Unlike AbilityUpdate, which stores its result with UpdateSkill, a purchased skill is stored
    /// locally with SetSkill.
    /// </summary>
    public static void PurchaseSkill(int skill_id, OnSkillAction resultAction)
    {
        JsonData req = new JsonData();
        req[KEYS.REQ.REQUEST_SKILL.SKILL_ID] = (short)skill_id;

        MaldivesUnityController.Instance.SendPacket("Skill/requestPurchaseSkill", req, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
        {
            SkillItem purchasedSkill = null;
            if (result.isSuccess)
            {
                purchasedSkill = JsonMapper.ToObject<SkillItem>(ack[KEYS.RESPONSE_SKILL.SKILL_DATA].ToJson());

                // Wealth is parsed before RefreshProfile but applied after it, keeping the same
                // refresh-then-wealth order as AbilityUpdate.
                PlayerWealth wealth = JsonMapper.ToObject<PlayerWealth>(ack[KEYS.RESPONSE_SKILL.WEALTH_DATA].ToJson());
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                MonoSingleton<PCDataManager>.instance.InitPlayerWealth(wealth);
                MonoSingleton<PCDataManager>.instance.SetSkill(purchasedSkill);

                //post achievement
                AchievementManager.OnRefreshSkill();
                AchievementManager.OnAlarm();
            }

            if (resultAction != null)
                resultAction(result, purchasedSkill);
        }));
    }

    public static void RequestResetSkillPoint(int category, OnResetSkillPoint onResult)
    {
        JsonData req = new JsonData();
        // The category is sent as a plain int, with none of the narrowing casts used for ids
        // elsewhere in this class.
        req[KEYS.REQ.REQUEST_SKILL.SKILL_CATEGORY] = category;
        MaldivesUnityController.Instance.SendPacket("Skill/RequestResetSkill", req, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
        {
            if (result.isSuccess)
            {
                // The reply carries the full purchased-skill and slot lists, and InitSkill
                // rebuilds local skill state from them instead of patching single entries.
                List<SkillItem> purchasedSkills = JsonMapper.ToObject<List<SkillItem>>(ack[KEYS.RESPONSE_SKILL.SKILL_PURCHASED_DATA].ToJson());
                List<SkillSlotItem> slots = JsonMapper.ToObject<List<SkillSlotItem>>(ack[KEYS.RESPONSE_SKILL.SKILL_SLOT_DATA].ToJson());

                PlayerWealth wealth = JsonMapper.ToObject<PlayerWealth>(ack[KEYS.RESPONSE_SKILL.WEALTH_DATA].ToJson());
                // Only the USER_DATA sub-object is passed to RefreshProfile here, while the other
                // methods pass the whole ack, because this reply nests the user data one level
                // down.
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack[KEYS.RESPONSE_COMMON.USER_DATA], true);
                MonoSingleton<PCDataManager>.instance.InitPlayerWealth(wealth);
                MonoSingleton<PCDataManager>.instance.InitSkill(purchasedSkills, slots);

                //post achievement
                AchievementManager.OnRefreshSkill();
                AchievementManager.OnAlarm();
            }

            if (onResult != null)
                onResult(result);
        }));
    }
}
