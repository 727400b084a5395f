/*
 * Static helpers that read skill, ability and buff rows from the skill table to build display
 * text, levels and buff lookups. GetSkillAbilityDesc gathers format arguments by ability type and
 * passes them, with the ability's string ID, to the string table's Format. GetAbilityValue
 * converts stat-type abilities from a level to a stat value. TryGetNonBuffTypeAbility,
 * TryGetBuffItemData and GetBuffAbilityList work in chain: a buff is found either from the skill's
 * Skill_Param or from the value of one of its three ability slots, and that buff's abilities are
 * then resolved at the player's ability levels.
 */
using System.Collections.Generic;
using Evdebex;
using Marlboro.Common;
using Marlboro.GameItem;
using Evdebex.Skill;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public static class SkillExtension
{
    #region Static Fields

    public static readonly string defaultIdleAnimation = "Idle";

    public static readonly int defaultSlotIndex = -1;

    public static readonly int defaultSkillId = -1;

    public static readonly int defaultSkillAbilityId = -1;

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Shows the total level one higher than it is stored, so a total level of 0 displays as 1;
    /// null gives -1.
    /// </summary>
    public static int GetDisplaySkillLevel(BaseSkillItem item)
    {
        return item != null ? item.GetSkillTotalLevel() + 1 : -1;
    }

    public static int GetSkillAbilityMaxLv(BaseSkillItem skill)
    {
        if (skill == null)
        {
            return 0;
        }

        SkillItemData skillData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skill.Skill_ID);
        return skillData != null ? skillData.MaxLevel : 0;
    }

    /// <summary>
    /// Takes the highest level among the gear items tied to the skill, e.g. levels 3, 5 and 2 give
    /// 5; with no such items it returns 0.
    /// </summary>
    public static int GetGloveSkillCurLv(int skill_id)
    {
        var maxLv = 0;
        List<GearItem> gearItems = MonoSingleton<GameItemManager>.instance.GetGearItemInFromSkillID(skill_id);
        if ((null != gearItems) && (gearItems.Count > 0))
        {
            foreach (GearItem item in gearItems)
            {
                maxLv = maxLv < item.level ? item.level : maxLv;
            }
        }

        return maxLv;
    }

    /// <summary>
    /// abilityIndex is zero-based while GetAbilityData takes one-based indices, hence the +1. The
    /// level is clamped to the last entry: with 5 entries, level 7 reads index 4.
    /// </summary>
    public static string GetSkillAbilityDesc(int skill_id, int abilityIndex, int abilityLevel, string colorCode = null)
    {
        if (abilityLevel < 0)
        {
            return string.Empty;
        }

        var itemData = (BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skill_id));
        if (itemData == null)
        {
            return string.Empty;
        }

        var ablilityData = itemData.GetAbilityData(abilityIndex + 1);
        if (ablilityData == null || ablilityData.Count == 0)
        {
            return string.Empty;
        }

        int index = Mathf.Min(abilityLevel, ablilityData.Count - 1);
        SkillAbilityItemData abilityItem = ablilityData[index];
        return GetSkillAbilityDesc(skill_id, abilityItem, colorCode);
    }

    /// <summary>
    /// Returns string.Empty when the skill row is missing, but null when nothing was formatted or
    /// an exception was swallowed by the catch below, so callers may get either value.
    /// </summary>
    public static string GetSkillAbilityDesc(int skill_id, SkillAbilityItemData ability, string colorCode = null)
    {
        string desc = null;
        var strFactorNum = 0;

        try
        {
            SkillItemData skill_data = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skill_id);
            if (skill_data == null)
            {
                return string.Empty;
            }

            List<object> formatParam = new List<object>();

            float abilityValue = GetAbilityValue(ability);
            strFactorNum = ability.StringFactorNum;
            // This range of ability types depends on the enum order between LeftHandAttackPower
            // and WeavingStrength; their value has already been converted by GetAbilityValue.
            if (ability.AbilityType >= SkillAbilityType.LeftHandAttackPower && ability.AbilityType <= SkillAbilityType.WeavingStrength)
            {
                formatParam.Add(GetValueString(abilityValue, colorCode));
            }
            else if (SkillAbilityType.MultiCounter == ability.AbilityType)
            {
                var skillItem = GameManager.player.GetSkillItem(skill_id);
                BuffItemData buffData = null;
                if (SkillExtension.TryGetBuffItemData(ref buffData, skillItem, skill_data, ability))
                {
                    var abilityList = SkillExtension.GetBuffAbilityList(skillItem, skill_data, buffData);
                    // Arguments are added only when StringFactorNum is from 1 up to the size of
                    // the buff ability list, and then one value per factor is taken from the head
                    // of the list.
                    if (abilityList != null && (strFactorNum > 0 && strFactorNum <= abilityList.Count))
                    {
                        for (int idx = 0; idx < strFactorNum; idx++)
                        {
                            formatParam.Add(GetValueString(GetAbilityValue(abilityList[idx]), colorCode));
                        }
                    }
                }
            }
            else if (ability.AbilityType == SkillAbilityType.LuckyPunch || SkillAbilityType.LuckyPunchExtended == ability.AbilityType)
            {
                // Adds one argument per attack type from Jab up to MAX, each being the ability
                // value scaled by that type's hook damage rate.
                for (AttackType type = AttackType.Jab; type < AttackType.MAX; type++)
                {
                    float value = (float)(abilityValue * GameLogicFunc.GetDamageRateByHook(type));
                    formatParam.Add(GetValueString(value, colorCode));
                }
            }
            else
            {
                // With two factors the attack category name comes first and the value second; with
                // more than two no arguments are added, so the description stays null.
                if (strFactorNum <= 2)
                {
                    if (strFactorNum > 1)
                    {
                        formatParam.Add(StringTableExtension.GetAttackCategoryName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, skill_data.Control));
                    }
                    
                    formatParam.Add(GetValueString(abilityValue, colorCode));
                }
                
            }

            if (formatParam.Count > 0)
            {
                desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(ability.DescStringID, formatParam.ToArray());
            }
        }
        catch
        {
        }

        return desc;
    }

    /// <summary>
    /// The n0 format rounds to a whole number with group separators, e.g. 1234.6 gives "1,235"; a
    /// colour code wraps it as "[code]1,235[-]".
    /// </summary>
    private static string GetValueString(float value, string colorCode = null)
    {
        if (!string.IsNullOrEmpty(colorCode))
        {
            return string.Format("[{0}]{1:n0}[-]", colorCode, value);
        }

        return string.Format("{0:n0}", value);
    }

    /// <summary>
    /// For stat-type abilities AbilityValue is read as a level and mapped to the stat value of the
    /// matching stat type, then truncated to an int; other types return AbilityValue as is.
    /// </summary>
    public static float GetAbilityValue(SkillAbilityItemData ability)
    {
        float value = ability.AbilityValue;
        if (ability.AbilityType >= SkillAbilityType.LeftHandAttackPower && ability.AbilityType <= SkillAbilityType.WeavingStrength)
        {
            value = (int)CommonLogicFunc.GetStatLevelToValue(CommonLogicFunc.GetStatTypeFromSkillVariation(ability.AbilityType), (int)value);
        }

        return value;
    }

    public static bool IsStanceSkillExist(List<BaseSkillItem> skillItems)
    {
        if (skillItems == null)
        {
            return false;
        }

        for (int i = 0; i < skillItems.Count; i++)
        {
            if (IsStanceSkill(skillItems[i].Skill_ID))
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsStanceSkillExist(List<SkillSlotItem> slotItems)
    {
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (IsStanceSkill(slotItems[i].EquippedSkillId))
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsStanceSkill(this int skill_Id)
    {
        SkillItemData skillItemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skill_Id);
        return skillItemData != null && skillItemData.Skill_Type == SkillType.Stance;
    }

    public static bool CheckBuffAbility(SkillAbilityItemData abilityData)
    {
        if (abilityData == null)
        {
            return false;
        }

        return CheckBuffAbility(abilityData.AbilityType);
    }

    /// <summary>
    /// Inclusive range check, so it depends on every buff ability type being declared between
    /// BonusHPLv and DebuffResistEvade in the enum.
    /// </summary>
    public static bool CheckBuffAbility(SkillAbilityType mainAbilityType)
    {
        return mainAbilityType >= SkillAbilityType.BonusHPLv && mainAbilityType <= SkillAbilityType.DebuffResistEvade;
    }

    /// <summary>
    /// Looks at ability slots 1, 2 and 3 in that order and stops at the first whose ability, at the
    /// player's level for that slot, passes CheckBuffAbility; the level of that slot is returned
    /// with it. If none passes, both outputs are reset to 0 and null.
    /// </summary>
    public static bool TryGetNonBuffTypeAbility(ref int selectedAbilityLv, ref SkillAbilityItemData abilityData, BaseSkillItem skillItem, SkillItemData skillData)
    {
        selectedAbilityLv = skillItem.AbilityLevel_1;
        abilityData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(skillData.AbilityId_01(), skillItem.AbilityLevel_1);
        if (!CheckBuffAbility(abilityData))
        {
            selectedAbilityLv = skillItem.AbilityLevel_2;
            abilityData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(skillData.AbilityId_02(), skillItem.AbilityLevel_2);
            if (!CheckBuffAbility(abilityData))
            {
                selectedAbilityLv = skillItem.AbilityLevel_3;
                abilityData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(skillData.AbilityId_03(), skillItem.AbilityLevel_3);
                if (!CheckBuffAbility(abilityData))
                {
                    selectedAbilityLv = 0;
                    abilityData = null;
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Buff-attack and stance skills take the buff ID from Skill_Param, and a non-numeric value
    /// returns false; other skills use the AbilityValue of the given ability, or of the one found
    /// by TryGetNonBuffTypeAbility, as the buff ID. Returns true only when a buff row is found.
    /// </summary>
    public static bool TryGetBuffItemData(ref BuffItemData buffItemData, BaseSkillItem skillItem, SkillItemData skillData, SkillAbilityItemData abilityData = null)
    {
        if (skillData.Skill_Type == SkillType.BuffAttack || skillData.Skill_Type == SkillType.Stance)
        {
            int buffId = 0;
            if (!int.TryParse(skillData.Skill_Param, out buffId))
            {
                return false;
            }

            buffItemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetBuffItemData(buffId);
        }
        else
        {
            if (null == abilityData)
            {
                int selectedAbilityLv = 0;
                if (!TryGetNonBuffTypeAbility(ref selectedAbilityLv, ref abilityData, skillItem, skillData))
                {
                    return false;
                }
            }
            
            buffItemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetBuffItemData((int)abilityData.AbilityValue);
        }

        return buffItemData != null;
    }

    /// <summary>
    /// For buff-attack and stance skills it collects every ability ID of all three slots at that
    /// slot's player level, and buffData is not read. For other skills it resolves each of the
    /// buff's sub-ability IDs at the level of the slot chosen by TryGetNonBuffTypeAbility,
    /// returning null when no slot qualifies or the sub-ability list is empty.
    /// </summary>
    public static List<SkillAbilityItemData> GetBuffAbilityList(BaseSkillItem skillItem, SkillItemData skillData, BuffItemData buffData)
    {
        if (skillData.Skill_Type == SkillType.BuffAttack || skillData.Skill_Type == SkillType.Stance)
        {
            var abilityList = new List<SkillAbilityItemData>();
            for (int i = 0; i < skillData.AbilityId_01_cnt(); i++)
            {
                int abilityId_01 = skillData.AbilityId_01(i);
                abilityList.Add(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(abilityId_01, skillItem.AbilityLevel_1));
            }

            for (int i = 0; i < skillData.AbilityId_02_cnt(); i++)
            {
                int abilityId_02 = skillData.AbilityId_02(i);
                abilityList.Add(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(abilityId_02, skillItem.AbilityLevel_2));
            }

            for (int i = 0; i < skillData.AbilityId_03_cnt(); i++)
            {
                int abilityId_03 = skillData.AbilityId_03(i);
                abilityList.Add(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(abilityId_03, skillItem.AbilityLevel_3));
            }

            return abilityList;
        }
        else
        {
            int selectedAbilityLv = 0;
            SkillAbilityItemData abilityData = null;
            if (!TryGetNonBuffTypeAbility(ref selectedAbilityLv, ref abilityData, skillItem, skillData))
            {
                return null;
            }

            List<int> effectAbilitIdList = buffData.SubAbilityIdList;
            if (effectAbilitIdList != null && effectAbilitIdList.Count > 0)
            {
                var abilityList = new List<SkillAbilityItemData>();

                for (int i = 0; i < effectAbilitIdList.Count; i++)
                {
                    abilityList.Add(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(effectAbilitIdList[i], selectedAbilityLv));
                }

                return abilityList;
            }
        }

        return null;
    }

    /// <summary>
    /// Jab, Hook and UpperCut controls each match only their attack type; any other control matches
    /// every attack type.
    /// </summary>
    public static bool CheckSkillControlType(SkillControlType control, AttackType attackType)
    {
        switch (control)
        {
            case SkillControlType.Jab:
                return AttackType.Jab == attackType;
            case SkillControlType.Hook:
                return AttackType.Hook == attackType;
            case SkillControlType.UpperCut:
                return AttackType.Uppercut == attackType;
            default:
                return true;
        }
    }

    #endregion
}
