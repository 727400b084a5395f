/*
 * Turns game values such as stat types, attack types, skills, currencies, time spans, ranks, match
 * types and friend state into display text. Each helper builds a lookup key, usually from a fixed
 * prefix plus an enum name or id, and resolves it through the shared string table singleton
 * BaseTable<...StringTable>.Instance rather than the table it is called on. GetItem returns an
 * entry's text, and Format is given a key plus values to insert. Several helpers nest lookups,
 * passing one entry's text into a color or wrapper entry. The time helpers split a TimeSpan into
 * days, hours, minutes and seconds and show one or two of those units.
 */
using Marlboro.ContentsUnlock;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Common;
using Evdebex.Skill;
using Marlboro.Stat;
using Marlboro.Xml;
using System;
using System.Text;
using Marlboro.MatchRound;
using UnityEngine;
using Marlboro.Friend;
using Translation = System.Collections.Generic.Dictionary<string, string>;


public static class StringTableExtension
{
    /// <summary>
    /// Standard .NET numeric format: group separators and no decimals, e.g. 1234567 becomes
    /// "1,234,567" under an en-US culture.
    /// </summary>
    public static readonly string NumberFormat = "n0";

    /// <summary>
    /// 스탯 이름 출력 함수
    /// </summary>
    public static string GetStatName(this StringTable table, StatType type)
    {
        // The key is the enum member's name, e.g. StatType.STAMINA gives
        // "Common_StatsName_STAMINA", so renaming an enum member changes which entry is found.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
            .GetItem(string.Format("Common_StatsName_{0}", type.ToString()));
    }

    public static string GetNPCStatDownName(this StringTable table, StatType type)
    {
        // Same key as GetStatName with "_DOWN" appended, which selects a separate entry.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
            .GetItem(string.Format("Common_StatsName_{0}_DOWN", type.ToString()));
    }

    /// <summary>
    /// 스탯 outENGame에서 띄울 때 사용하는 키에서 스탯 이름 출력 함수
    /// </summary>
    public static string GetStatExpressWayName(this StringTable table, StatType type, int value)
    {
        // The stat is carried by the key and only the number is passed to Format, so the entry's
        // own text decides where the value appears.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format(
            string.Format("Common_StatsValue_ExpressWay_{0}", type.ToString()),
            value);
    }

    /// <summary>
    /// 스탯 ENGame에서 띄울 때 사용하는 키에서 스탯 이름 출력 함수
    /// </summary>
    public static string GetStatExtraName(this StringTable table, StatType type, int value)
    {
        // Two lookups nest here: the ExpressWay text for this stat and value is built first, then
        // inserted into the glove color entry.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Scene_Profile_StatsTap_Stats_StatsValue_GlovesMirroredColor", GetStatExpressWayName(BaseTable<LangId, Translation, StringContainer, StringTable>.Instance, type, value));
    }

    /// <summary>
    /// 성장 가이드 출력 함수
    /// </summary>
    public static string GetStatGrowthGuideName(this StringTable table, StatType type, int value)
    {
        // Built like GetStatExpressWayName, but with the growth-guide key prefix.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format(
            string.Format("Popup_DirectTraining_StatsValue_GrowthGuide_{0}", type.ToString()),
            value);
    }

    /// <summary>
    /// 스탯 설명 출력 함수
    /// </summary>
    public static string GetStatDescName(this StringTable table, StatType type)
    {
        // The description under the Common_StatsDes_ key is fetched as plain text and then passed
        // into the speech-bubble color entry, so that entry controls the styling.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
            .Format(
                "Popup_DirectTraining_SpeechBubble_StatsDesc_Color",
                BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_StatsDes_{0}", type.ToString())));
    }

    public static string GetStatCategory(this StringTable table, StatType type)
    {
        // Five families of three per-attack stats map to their category, and PHYSICAL and STAMINA
        // map to HEALTH. Any other StatType returns an empty string, so a new stat type needs a
        // case here before it shows a category.
        switch (type)
        {
            case StatType.POWER_JAB:
            case StatType.POWER_HOOK:
            case StatType.POWER_UPPERCUT:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_StatsCategory_POWER");
            case StatType.RESIST_JAB:
            case StatType.RESIST_HOOK:
            case StatType.RESIST_UPPERCUT:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_StatsCategory_RESIST");
            case StatType.COMBINATION_JAB:
            case StatType.COMBINATION_HOOK:
            case StatType.COMBINATION_UPPERCUT:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_StatsCategory_COMBINATION");
            case StatType.CRITICAL_JAB:
            case StatType.CRITICAL_HOOK:
            case StatType.CRITICAL_UPPERCUT:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_StatsCategory_CRITICAL");
            case StatType.SPEED_JAB:
            case StatType.SPEED_HOOK:
            case StatType.SPEED_UPPERCUT:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_StatsCategory_SPEED");
            case StatType.PHYSICAL:
            case StatType.STAMINA:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_StatsCategory_HEALTH");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 공격 종류 이름 출력 함수
    /// </summary>
    public static string GetAttackName(this StringTable table, AttackType type)
    {
        // Any AttackType other than Jab, Hook or Uppercut falls to the catch-all "Common_All_Name"
        // entry, not to an error marker.
        switch (type)
        {
            case AttackType.Jab:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_Jab_Name");
            case AttackType.Hook:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_Hook_Name");
            case AttackType.Uppercut:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_Uppercut_Name");
            default:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_All_Name");
        }
    }

    public static string GetAttackName(this StringTable table, SkillAttackType type)
    {
        // Same mapping as the AttackType overload, for the separate SkillAttackType enum. Both
        // share the three name keys and the same fallback.
        switch (type)
        {
            case SkillAttackType.Jab:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_Jab_Name");
            case SkillAttackType.Hook:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_Hook_Name");
            case SkillAttackType.Uppercut:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_Uppercut_Name");
            default:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .GetItem("Common_All_Name");
        }
    }

    /// <summary>
    /// 스탯 이름 출력 함수
    /// </summary>
    public static string GetStatsName(this StringTable table, params StatType[] types)
    {
        string returnStr = string.Empty;

        // Names are joined with ", " only between items, e.g. (POWER_JAB, STAMINA) gives "name1,
        // name2". An empty array gives an empty string.
        for (int i = 0; i < types.Length; ++i)
        {
            returnStr += GetStatName(table, types[i]);

            if (i < types.Length - 1)
                returnStr += ", ";
        }

        return returnStr;
    }

    /// <summary>
    /// 스킬에 적혀있는 이름 출력 함수
    /// </summary>
    public static string GetSkillName(this StringTable table, int skill_id)
    {
        // The skill record's Name holds a string-table key, not display text, so it is looked up
        // again. The result of GetSkillItemData is used directly, so its behavior for an unknown
        // id decides what happens here.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem(
            BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skill_id).Name);
    }

    /// <summary>
    /// 스킬에 적혀있는 설명 출력 함수
    /// </summary>
    public static string GetSkillDesc(this StringTable table, int skill_id)
    {
        // SkillDescID is likewise a key resolved through the string table.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem(
            BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skill_id).SkillDescID);
    }

    /// <summary>
    /// 스킬 어빌리티 이름 출력 함수
    /// </summary>
    public static string GetSkillAbilityName(this StringTable table, SkillAbilityItemData ability)
    {
        // Ability_Title is a key; its text is placed inside the skill ability title color entry.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format(
                "Popup_SkillInfo_SkillAbilityTitle_Color",
                BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem(ability.Ability_Title));
    }

    /// <summary>
    /// 스킬 어빌리티 이름 출력 함수
    /// </summary>
    public static string GetSkillAbilityGloveDesc(this StringTable table, SkillAbilityType type, string value)
    {
        // Only two ability types have glove text. value is passed to Format unchanged, and every
        // other type returns an empty string.
        switch (type)
        {
            case SkillAbilityType.CHARGE_WHEN_HIT_N_WHEN_DODGE_ATTACK://메가 주먹에서 필요로 하는 텍스트
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .Format("Popup_GlovesInfo_MegaPunch_TimeValue", value);
            case SkillAbilityType.INCRESEAED_DAMAGE_WHEN_HAVING_CHARGED_NUM://메가 주먹에서 필요로 하는 텍스트
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
                    .Format("Popup_GlovesInfo_MegaPunch_DamageValue", value);
            default:
                return string.Empty;
        }
    }

    public static string GetMoneyName(this StringTable table, eMoneyType moneyType)
    {
        // An unknown money type returns the literal "[ERROR]", the same marker GetReplyString
        // replaces with blank-record text.
        switch (moneyType)
        {
            case eMoneyType.Gold:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem("Popup_IAP_Button_Gold");    // "금화";
            case eMoneyType.Star:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem("Popup_IAP_Button_Star");    // "별가루";
            default:
                return "[ERROR]";
        }
    }

    public static string GetGloveLevelName(this StringTable table, GearItem gearItem, int level)
    {
        // A level at or above the glove's current max upgrade level shows the max label. E.g. with
        // a cap of 10, levels 10 and 11 show max and level 9 shows the Lv entry with 9.
        if (gearItem.GetGearCurMaxUpgradeLevel() <= level)
        {
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem("Common_GlovesIcon_LvMax");      // "최대";
        }

        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_GlovesIcon_Lv", level);     // "Lv {0}
    }

    public static string GetAttackCategoryName(this StringTable table, SkillControlType type)
    {
        // CROSS maps to the hook name. An unmapped control type returns "[ERROR]" instead of the
        // all-attacks fallback that GetAttackName uses.
        switch (type)
        {
            case SkillControlType.CROSS:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem("Common_Hook_Name");   // 훅
            case SkillControlType.JAB:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem("Common_Jab_Name");    // 잽
            case SkillControlType.UPPER_CUT:
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem("Common_Uppercut_Name"); // 어퍼컷,
            default:
                return "[ERROR]";
        }
    }
    
    /// <summary>
    /// 간단-효율 시간 표현식
    /// </summary>
    /// <param name="length">표현할 숫자 개수</param>
    public static string ToString(this TimeSpan t, int length)
    {
        int[] values = { t.Days, t.Hours, t.Minutes, t.Seconds };
        string[] formatKeys =
        {
            "Common_TimeExpressWay_Day", "Common_TimeExpressWay_Hour",
            "Common_TimeExpressWay_Minute", "Common_TimeExpressWay_Second"
        };
        
        // Only an exactly zero span takes this path. A span above zero but under one second has
        // all four units at 0, so the loop skips every unit and returns an empty string.
        if (t.TotalSeconds == 0)
        {
            return String.Format(BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem("Common_TimeExpressWay_Second"), 0);
        }

        var sb = new StringBuilder();
        int indexCount = 0;
        
        // length counts output slots. E.g. with length 2, 2d 3h 4m gives "2 days 3 hours"; 0d 0h
        // 5m 30s skips the leading zeros and gives "5 minutes 30 seconds". With length 3, 1d 0h 5m
        // shows the zero hours because they do not fall in the last slot.
        for (var i = 0; i < values.Length; i++)
        {
            int value = values[i];
            var isEmpty = value == 0;
            var isFirst = indexCount == 0;
            // isLast is true when the unit under examination would fill the final slot.
            var isLast = indexCount + 1 == length;
            
            // Leading zero units are skipped without using a slot, so the text starts at the
            // largest non-zero unit.
            if (isEmpty && isFirst)
                continue;
            
            // A zero in the final slot is dropped but still ends the loop, e.g. length 2 with 2d
            // 0h 5m gives only the day text.
            if (!(isEmpty && isLast))
            {
                // Units are separated by a single space, with none before the first.
                if (!isFirst) 
                    sb.Append(" ");
                
                string format = BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format(formatKeys[i], value);
                sb.Append(format);

                ++indexCount;
            }
            
            // Stops once the final slot has been considered, whether it was filled or dropped. A
            // length of 0 or less never matches, so every unit from the first non-zero one down to
            // seconds is shown, zeros included.
            if (isLast)
                break;
        }
        return sb.ToString();
    }

    /// <summary>
    /// How much of a time span a text shows: Short, its largest unit alone (e.g. "3 days").
    /// </summary>
    public enum EDateTimeOption
    {
        Short,
    }

    /// <summary>
    /// option is not read, so every call returns the same text as t.ToString(1).
    /// </summary>
    public static string ToString(this TimeSpan t, EDateTimeOption option)
    {
        // Short shows one number, the largest unit the span reaches.
        return t.ToString(1);
    }

    [Obsolete("TimeSpan.ToString(2) 를 사용하세요")]
    /// <summary>
    /// 스태미나 회복 등에서 쓰는 남은 시간 표현식 2개까지만 표시됨 
    /// ex) 2일 22시간 => 2일 22시간, 5일 3시간 => 5일 3시간, 10시간 59분 -> 10시간 59분
    ///                   54분 30초 -> 54분 30초, 59초 -> 59초, 2시간 -> 2시간
    /// </summary>
    public static string GetDoubleRemainTimeString(this StringTable table, TimeSpan t)
    {
        // Takes the largest non-zero unit among days, hours and minutes, and adds the next smaller
        // unit only when that unit is non-zero. E.g. 1d 0h 7m shows the day alone, because minutes
        // are never considered when days are present.
        if (t.Days > 0)
        {
            if (t.Hours == 0)
            {
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Day", t.Days);
            }
            else
            {
                // The TwoUnit entry receives both unit texts already formatted, so it sets their
                // order and separator.
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_RemainTimeExpressWay_TwoUnit",
                    BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Day", t.Days),
                    BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Hour", t.Hours));
            }
        }
        else if (t.Hours > 0)
        {
            if (t.Minutes == 0)
            {
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Hour", t.Hours);
            }
            else
            {
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_RemainTimeExpressWay_TwoUnit",
                    BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Hour", t.Hours),
                    BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes));
            }
        }
        else if (t.Minutes > 0)
        {
            if (t.Seconds == 0)
            {
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes);
            }
            else
            {
                return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_RemainTimeExpressWay_TwoUnit",
                    BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes),
                    BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Second", t.Seconds));
            }
        }
        else
        {
            // Spans under a minute end here, including any negative span; Mathf.Max shows negative
            // seconds as 0.
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Second", Mathf.Max(0, t.Seconds));
        }
    }

    /// <summary>
    /// 스태미나 회복 등에서 쓰는 남은 시간 표현식 최대 1개
    /// ex) 2일 22시간 => 2일 , 5일 3시간 => 5일 , 10시간 59분 -> 10시간
    ///                   54분 30초 -> 54분 , 59초 -> 59초, 2시간 -> 2시간
    /// </summary>
    public static string GetRemainTimeString(this StringTable table, TimeSpan t)
    {
        // Shows only the largest non-zero unit and drops the rest, e.g. 1d 23h gives the day text
        // alone.
        if (t.Days > 0)
        {
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Day", t.Days);
        }
        else if (t.Hours > 0)
        {
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Hour", t.Hours);
        }
        else if (t.Minutes > 0)
        {
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes);
        }
        else if (t.Seconds > 0)
        {
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Second", t.Seconds);
        }
        else
        {
            // Spans with no positive unit, such as zero, sub-second or negative spans, reach this
            // branch.
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Second", LangId.StringTable, 0);
        }
    }

    /// <summary>
    /// 랭킹 스트링 얻기
    /// </summary>
    /// <param name="ranking"></param>
    public static string GetRankingString(this StringTable table, String ranking)
    {
        // isTeen means the tens digit is 1, so 11, 12, 13 and 112 take "th". E.g. "21" is not teen
        // and ends in 1, so it takes "st". The test reads characters, so ranking must be plain
        // digits, and a null ranking throws on Length.
        bool isTeen = ranking.Length >= 2 && ranking[ranking.Length - 2] == '1';

        if (!isTeen && ranking.EndsWith("1"))
        {
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_RankExpressWay_st", ranking);
        }
        else if (!isTeen && ranking.EndsWith("2"))
        {
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_RankExpressWay_nd", ranking);
        }
        else if (!isTeen && ranking.EndsWith("3"))
        {
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_RankExpressWay_rd", ranking);
        }
        else
        {
            return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.Format("Common_RankExpressWay_th", ranking);
        }
    }

    public static string GetReplyString(this string reply, string colorKey = null)
    {
        // Null, empty, and the "[ERROR]" marker returned by other helpers here are all replaced
        // before any coloring.
        if (String.IsNullOrEmpty(reply) || reply.Equals("[ERROR]"))
        {
            // "기록 없음"
            reply = BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem("Scene_Profile_Textfield_Blank");
        }

        // Without colorKey the text is returned as is. Otherwise colorKey names an entry that
        // wraps the text.
        if (colorKey == null)
        {
            return reply;
        }

        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
            .Format(colorKey, reply);
    }

    public static string GetSkillTypeName(this StringTable table, SkillType skillType)
    {
        // The key is built from the enum name, as in GetStatName.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem($"Common_SkillType_{skillType.ToString()}");
    }

    public static string GetGloveStatTypeValue(this StringTable table, string stat)
    {
        // stat is appended verbatim, so the caller must pass the exact suffix the table uses.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem($"Common_GlovesStatsValue_ExpressWay_{stat}");
    }

    public static string GetGloveStatDownTypeValue(this StringTable table, string stat)
    {
        // Same as GetGloveStatTypeValue, with "_DOWN" appended to select the separate entry.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem($"Common_GlovesStatsValue_ExpressWay_{stat}_DOWN");
    }

    public static string GetCostumeOptionTypeValue(this StringTable table, string stat)
    {
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem($"Common_CostumetatsValue_ExpressWay_{stat}");
    }

    public static string GetCostumeOptionName(this StringTable table, string typeID)
    {
        // typeID is appended raw to the option description prefix.
        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem($"Common_CostumeOptionDesc_{typeID}");
    }

    public static string GetContentsUnlockString(GameType type)
    {
        // Unlock data is found by the GameType's name. If there is no record, an empty string is
        // returned and no string lookup is made.
        ContentsUnlockData data = BaseTable<string, ContentsUnlockData, ContentsUnlockContainer, ContentsUnlockTable>.Instance.GetUnlockData(type.ToString());

        if (data == null)
            return string.Empty;

        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem(data.StringID);
    }

    public static string GetContentsUnlockStringFromNPCID(int npcID)
    {
        // Same as GetContentsUnlockString, but the unlock table is queried by NPC id through a
        // different GetUnlockData overload.
        ContentsUnlockData data = BaseTable<string, ContentsUnlockData, ContentsUnlockContainer, ContentsUnlockTable>.Instance.GetUnlockData(npcID);

        if (data == null)
            return string.Empty;

        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem(data.StringID);
    }

    public static string GetCostumeSetRarityColor(int rarity)
    {
        var costumeRarity = BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem($"Common_CostumeGradeColor_{rarity}");

        // A null or empty entry becomes "[ERROR]", so the result is never empty.
        return string.IsNullOrEmpty(costumeRarity) ? "[ERROR]" : costumeRarity;
    }

    public static string GetCostumeSetRairity(int costumeRairity)
    {
        var costumeRarity = BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem($"Common_CostumeGrade_{costumeRairity}");

        // A missing entry yields "[Error]", which differs in case from the "[ERROR]" marker
        // GetReplyString checks for, so that check does not match it.
        return string.IsNullOrEmpty(costumeRarity) ? "[Error]" : costumeRarity;
    }

    public static string GetMatchTypeString(MatchType matchType)
    {
        // NONE yields an empty string with no parentheses. Any other type yields the mode name in
        // parentheses, e.g. "(name)".
        if (MatchType.NONE.Equals(matchType))
        {
            return String.Empty;
        }

        var text = String.Format("Common_GameModeName_{0}", matchType.ToString());
        return string.Format("({0})", BaseTable<LangId, Translation, StringContainer, StringTable>.Instance.GetItem(text));
    }

    public static string GetSendPointMailString(FriendProfileData friend)
    {
        string message = string.Empty;

        // The rest-state check runs first, so a resting friend who also blocks messages gets the
        // rest text.
        if (FriendService.IsRestStateFriend(friend))
            message = "Popup_RestFriendPresentSend_Desc";
        else if (FriendService.GetMessageBlocked(friend))
            message = "Popup_FriendPointSend_MessageOff_Desc";
        else
            message = "Popup_FriendPointSend_Desc";

        return BaseTable<LangId, Translation, StringContainer, StringTable>.Instance
            .GetItem(message);
    }
}
