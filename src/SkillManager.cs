/*
 * Singleton with skill-related queries over the skill table and the player's data. It flags skills
 * newly unlocked at a given level, totals skill points spent on unlocks and ability upgrades,
 * reports coach training status, and resolves stance matchups between two skills' special
 * characters. Slot counting helpers read a SkillPreset, and IsActiveSynergy reads the stance slot
 * of the player's current preset.
 */
using System;
using System.Collections.Generic;
using Champion.Game;
using Champion.Skill;
using Evdebex.Skill;
using Marlboro.Xml;
using UnityEngine;

public sealed class SkillManager : MonoSingleton<SkillManager>
{
    public static readonly byte DefaultPresetId = 2;

    [Obsolete("���� ����Դϴ�.")]
    public static readonly byte DefencePresetIdx = 1;

    /// <summary>
    /// Slot index read by IsActiveSynergy as the stance slot.
    /// </summary>
    public static readonly int StanceSlotIdx = 1;

    public static readonly int RootIndex;

    /// <summary>
    /// Upper bound on slots in a preset; LockSkillSlotCount treats slots not present in the preset
    /// as locked.
    /// </summary>
    public static readonly int MAX_SLOT_COUNT = 4;

    public override void Init(Intent it)
    {
    }

    /// <summary>
    /// A skill whose Parent_Skill_ID is not in the table counts as a root; only roots unlocking
    /// exactly at this level and not yet flagged are marked as new.
    /// </summary>
    public void SetGetNewSkill(int level)
    {
        List<SkillItemData> list = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Skills;

        foreach (SkillItemData i in list)
        {
            bool isParent = !BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Exists(i.Parent_Skill_ID);

            if (isParent && (level == i.Unlock_LV) && !NotificationExtension.IsNewSkill(i.Skill_ID))
            {
                NotificationExtension.SetGetNewSkill(i.Skill_ID);
            }
        }
    }

    public SkillItemData GetSkillItemData(int skillId)
    {
        return BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skillId);
    }

    /// <summary>
    /// Sums the purchase price of each unlocked skill in useSkillID, plus the upgrade price of
    /// every ability level already bought. An ability level of n adds entries 0 to n-1, so
    /// AbilityLevel_1 of 2 adds Ability_01[0] and Ability_01[1].
    /// </summary>
    public int GetUseSkillPoint()
    {
        var Instance = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance;
        int point = 0;
        BaseSkillItem pskill = null;
        SkillItemData sData = null;

        var preSkillIDs = Instance.useSkillID;
        for (int i = 0; i < preSkillIDs.Count; ++i)
        {
            var skillId = preSkillIDs[i];
            bool isunlock = MonoSingleton<PCDataManager>.instance.IsUnlockSkill(skillId);
            if (isunlock)
            {
                point += (int)Instance.GetSkillItemData(skillId).PurchasePriceValue;
            }

            pskill = MonoSingleton<PCDataManager>.instance.GetSkill(skillId);
            if (pskill != null)
            {
                sData = GetSkillItemData(skillId);
                for (int idx = 0; idx < pskill.AbilityLevel_1; idx++)
                {
                    point += sData.Ability_01[idx].UpgradePriceValue;
                }

                for (int idx = 0; idx < pskill.AbilityLevel_2; idx++)
                {
                    point += sData.Ability_02[idx].UpgradePriceValue;
                }

                for (int idx = 0; idx < pskill.AbilityLevel_3; idx++)
                {
                    point += sData.Ability_03[idx].UpgradePriceValue;
                }
            }
        }

        return point;
    }

    /// <summary>
    /// Points spent so far plus the player's unspent SkillPoint.
    /// </summary>
    public int GetTotalSkillPoint()
    {
        int point = this.GetUseSkillPoint() + MonoSingleton<PCDataManager>.instance.SkillPoint;
        return point;
    }

    /// <summary>
    /// Returns -1 when there is no coach status, 0 once the current UTC time has reached
    /// useEndTime, and 1 while training is still running.
    /// </summary>
    public int IsTraining()
    {
        var status = MonoSingleton<TrainingManager>.instance.GetCoachStatus();
        if (status == null)
        {
            return -1;
        }

        return Constants.UTCNow >= status.useEndTime ? 0 : 1;
    }

    public string IsStanceSynastry(int playerSkillid, int enemySkillid)
    {
        //! @brief 상성 연산
        SkillItemData playerSData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(playerSkillid);
        // The matchup is a cycle: COUNTERMASTER beats LUCKYPUNCH, LUCKYPUNCH beats GROGGYHUNT,
        // GROGGYHUNT beats STAMANABURNING, and STAMANABURNING beats COUNTERMASTER. The first chain
        // checks a player win, the second an enemy win, and equal or unrelated characters give
        // "none".
        SkillItemData enemySData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(enemySkillid);

        // A missing row for either skill ends with "none" before any special character is read.
        if (playerSData == null || enemySData == null)
        {
            return "none";
        }

        if (playerSData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.COUNTERMASTER) == 0)
        {
            if (enemySData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.LUCKYPUNCH) == 0)
            {
                return "countwin_PC";
            }
        }
        else if (playerSData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.LUCKYPUNCH) == 0)
        {
            if (enemySData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GROGGYHUNT) == 0)
            {
                return "countwin_PC";
            }
        }
        else if (playerSData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GROGGYHUNT) == 0)
        {
            if (enemySData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.STAMANABURNING) == 0)
            {
                return "countwin_PC";
            }
        }
        else if (playerSData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.STAMANABURNING) == 0)
        {
            if (enemySData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.COUNTERMASTER) == 0)
            {
                return "countwin_PC";
            }
        }

        if (enemySData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.LUCKYPUNCH) == 0)
        {
            if (playerSData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GROGGYHUNT) == 0)
            {
                return "countwin_NPC";
            }
        }
        else if (enemySData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.COUNTERMASTER) == 0)
        {
            if (playerSData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.LUCKYPUNCH) == 0)
            {
                return "countwin_NPC";
            }
        }
        else if (enemySData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GROGGYHUNT) == 0)
        {
            if (playerSData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.STAMANABURNING) == 0)
            {
                return "countwin_NPC";
            }
        }
        else if (enemySData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.STAMANABURNING) == 0)
        {
            if (playerSData.Skill_SpecialCharacter.CompareTo(BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.COUNTERMASTER) == 0)
            {
                return "countwin_NPC";
            }
        }

        return "none";
    }

    /// <summary>
    /// With 3 slots in the preset this gives 4 - 3 = 1 locked slot.
    /// </summary>
    public int LockSkillSlotCount(SkillPreset sp)
    {
        //! @pre sp not null
        return MAX_SLOT_COUNT - sp.ToList().Count;
    }

    /// <summary>
    /// Counts the present slots that have nothing equipped; each ToList call builds a fresh copy of
    /// the slot values.
    /// </summary>
    public int EmptySkillSlotCount(SkillPreset sp)
    {
        //! @pre sp not null
        int empty = 0;
        for (int i = 0; i < sp.ToList().Count; i++)
        {
            if (!sp.ToList()[i].IsEquipped)
            {
                empty++;
            }
        }

        return empty;
    }

    public override void OnReset()
    {
    }

    /// <summary>
    /// Checks whether the skill equipped in the stance slot of the current preset is linked to
    /// skillId; with no slot at that index it returns false.
    /// </summary>
    public bool IsActiveSynergy(int skillId)
    {
        var preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
        SkillSlotItem slot = preset.Get((byte)StanceSlotIdx);
        if (slot == null)
        {
            return false;
        }

        return BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsLinkType((int)slot.EquippedSkillId, skillId);
    }
}
