/*
 * Extends the gear option item so that, given a previous value, it shows what the upgrade changed.
 * A skill option shows the mega punch damage and its increase between the two levels. A normal
 * option shows the value with the glove upgrade text appended.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.GameItem;    
using Marlboro.Xml;
using Marlboro.StringTable;
using Evdebex.Skill;
using Marlboro.Stat;

public class UIGloveOptionUpgradeItem : UIGearOptionItem
{
    /// <summary>
    /// The format takes the current damage value and the difference from the previous level.
    /// </summary>
    [SerializeField]
    protected string _MegaPunchDamageStringId = "Popup_GlovesInfo_MegaPunch_AddValue";

    /// <summary>
    /// When any check fails, the method returns and the label keeps the text set by the
    /// two-argument SetSkill.
    /// </summary>
    protected override void SetSkill(GearOption option, int value, int prev)
    {
        int skillid;
        if (!int.TryParse(option.Param, out skillid))
        {
            return;
        }

        var skillData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillid);
        if (skillData == null)
        {
            return;
        }

        SetSkill(option, value);

        string labelColor = "Popup_SkillInfo_SkillAbility_Color";

        // Abilities come from GetAbilityData(1) and are indexed by the level value, so value and
        // prev must both be below the count.
        var abilities = skillData.GetAbilityData(1);
        if (abilities == null 
            || value >= abilities.Count)
        {
            return;
        }

        var curAbility = abilities[value];
        if(curAbility.AbilityType != SkillAbilityType.MEGAPUNCH_DAMAGE
            || prev >= abilities.Count)
        {
            return;
        }

        var prevAbility = abilities[prev];

        var curValue = curAbility.GetAbilityValue();
        // For example, value 3 at 150 and prev 2 at 120 give a diff of 30, shown with 150; a diff
        // of 0 leaves the plain display.
        var diff = curValue - prevAbility.GetAbilityValue();

        if(diff == 0f)
        {
            return;
        }

        string valueString = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format(_MegaPunchDamageStringId, curValue, diff);
        SetOptionValue(valueString, labelColor);
    }

    /// <summary>
    /// Lets the two-argument SetNormal run first and then replaces the value text with the value
    /// plus any upgrade text.
    /// </summary>
    protected override void SetNormal(GearOption option, int value, int prev)
    {
        if (option == null)
        {
            return;
        }

        SetNormal(option, value);
        string labelColor = GearOptionTable.GetRarityColorStringID(option.Rarity);
        string valueString = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
        string upgradeString = MonoSingleton<GameItemManager>.instance.GetGloveUpgradeValue((StatType)option.paramInt, value, prev);

        if (string.IsNullOrEmpty(upgradeString) == false)
        {
            valueString = string.Format("{0}{1}", valueString, upgradeString);
        }
        SetOptionValue(valueString, labelColor);
    }
}
