/*
 * Fills one option row: a name label, a value label, a rarity sprite, a skill icon, an optional
 * description, and the tooltip to open on press. The row works in one of several modes: lock text,
 * unknown option, skill option (FLASH_SPECIAL) or normal option, the last two optionally with an
 * upgrade gain over a previous value. Every public setter first clears both tooltip sources, and
 * only the skill and normal paths set one again. OnTooltipPress and OnTooltipRelease read those
 * fields to decide which static tooltip to open or close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion.UI;
using Marlboro.GameItem;
using Evdebex.Skill;
using Marlboro.Xml;
using Marlboro.StringTable;

[Obsolete("UIGearOptionItem 을 사용해야 하는 것 같음")]
public class UIGloveOptionItem : MonoBehaviour
{
    [SerializeField]
    protected UILabelHelper _LabelName;

    [SerializeField]
    protected UILabelHelper _LabelValue;

    [SerializeField]
    protected UILabelHelper _labelOffsetValue;

    [SerializeField]
    protected UISprite _spriteArrow;

    [SerializeField]
    protected UISprite _spriteGrade;

    [SerializeField]
    protected UISprite _skillIcon;

    [SerializeField]
    protected UITexture iconSkill;

    [SerializeField]
    protected UITable _uiTable;

    [SerializeField]
    protected UILabel _desc;

    /// <summary>
    /// Non-null when the normal option has a description string; this takes precedence over the
    /// skill id.
    /// </summary>
    private GearOption GearOptionForTooltip;
    /// <summary>
    /// -1 means no skill tooltip; set to a real skill id only after the skill data lookup succeeds.
    /// </summary>
    private int skillIdForTooltip = -1;

    /// <summary>
    /// Hides the arrow once; no code in this class shows it again.
    /// </summary>
    private void Start()
    {
        if(_spriteArrow != null)
        {
            _spriteArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the name label is changed, so the value label keeps whatever an earlier call wrote.
    /// </summary>
    public void SetLockLevel(int unlockLevel)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        if (_LabelName != null)
        {
            _LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Hide", unlockLevel);
        }
    }

    public void SetLockExceed(int exceedCount)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        if (_LabelName != null)
        {
            _LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Hide_LimitedOverCome", exceedCount);
        }
    }

    public void SetLockInvalid()
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        if (_LabelName != null)
        {
            _LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Default");
        }
    }

    /// <summary>
    /// A null option returns after the tooltip state is cleared and leaves the labels as they were.
    /// </summary>
    public void Set(GearOption option)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        if (option == null)
        {
            return;
        }
        string name_format = "Popup_GlovesInfo_GlovesOption_Unknown";
        string name_text = GearOptionTable.GetOptionName(option.Type, option.Param);

        if (option.GroupType == GearOptionGroupType.Fix)
        {
            name_text += BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_GlovesOptionName_Fix");
        }

        string value_format = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_GlovesStatsValue_ExpressWay_Unknown");
        // The name label gets the option name, formatted through the unknown-option string id, and
        // the value label gets the unknown-value text.
        SetOptionName(name_text, name_format);
        SetOptionValue(value_format);

        // An appear-info component in the children, if there is one, is given the option to
        // display.
        var info = GetComponentInChildren<UIOptionAppearInfo>();
        if(info != null)
        {
            info.Init(option);
        }
    }

    /// <summary>
    /// option must not be null, because its Type is read before any check.
    /// </summary>
    public void Set(GearOption option, int value)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        bool isSkill = option.Type == GearOptionType.FLASH_SPECIAL;

        if (isSkill)
        {
            SetSkill(option, value);
        }
        else
        {
            SetNormal(option, value);
        }
    }

    public void Set(GearOption option, int value, int prev)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        bool isSkill = option.Type == GearOptionType.FLASH_SPECIAL;

        if (isSkill)
        {
            SetSkill(option, value, prev);
        }
        else
        {
            SetNormal(option,value, prev);
        }
    }

    /// <summary>
    /// Param must parse as an integer skill id. If parsing fails or the skill is unknown, the
    /// method returns with the tooltip cleared and the labels unchanged.
    /// </summary>
    protected virtual void SetSkill(GearOption option, int value)
    {
        int skillid;
        if (!int.TryParse(option.Param, out skillid))
        {
            return;
        }

        var skill = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillid);
        if (skill == null)
        {
            return;
        }

        skillIdForTooltip = skill.Skill_ID;

        if (_spriteGrade != null)
        {
            _spriteGrade.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);
        }

        if (iconSkill != null)
        {
            iconSkill.Set(skill);
        }

        string labelColor = "Popup_SkillInfo_SkillAbility_Color";
        string labelNameStr = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_GlovesInfo_GlovesOption_MegaPunch");
        string name = GearOptionTable.GetOptionName(option.Type, option.Param);
        // A value equal to OptionValues.Count counts as max level. With 5 entries, value 5 gives
        // the max string with only the name, and value 3 gives the level string with 3 and the
        // name.
        name = option.OptionValues.Count == value ? BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_MegaPunch_Lv_Max", name) :
            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_MegaPunch_Lv", value, name);
        
        // Name and value both use the fixed skill colour string id as their format.
        SetOptionName(name, labelColor);
        string valueString = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
        SetOptionValue(valueString, labelColor);

        // Repositions the table so the layout follows the new label sizes.
        if (_uiTable != null)
        {
            _uiTable.Reposition();
        }
    }

    /// <summary>
    /// The base skill display ignores prev and shows only the current value.
    /// </summary>
    protected virtual void SetSkill(GearOption option, int value, int prev)
    {
        SetSkill(option, value);
    }

    protected virtual void SetNormal(GearOption option, int value)
    {
        if (option == null)
        {
            return;
        }
        // The rarity colour string id serves as the format for both the name and the value labels.
        string labelColor = GearOptionTable.GetRarityColorStringID(option.Rarity);

        if (_spriteGrade != null)
        {
            _spriteGrade.spriteName =  GearOptionTable.GetRarityIconName(option.Rarity);
        }

        string name = GearOptionTable.GetOptionName(option.Type, option.Param);

        if (option.GroupType == GearOptionGroupType.Fix)
        {
            name += BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_GlovesOptionName_Fix");
        }

        SetOptionName(name, labelColor);
               
        string valueString = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
        SetOptionValue(valueString, labelColor);


        if (_desc != null)
        {
            _desc.text = string.Empty;
            // The unique-option description format is filled with the localized text of
            // option.StringID.
            _desc.text = string.Format(BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Desc"), 
                BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(option.StringID));
        }
        // A tooltip is offered only for options with a description id; otherwise pressing does
        // nothing, since the skill id is already -1.
        if (string.IsNullOrEmpty(option.StringID) == false)
        {
            GearOptionForTooltip = option;
        }
        
        if (_uiTable != null)
        {
            _uiTable.Reposition();
        }
    }

    /// <summary>
    /// Runs the plain SetNormal first for the name, sprite, description and tooltip, and then
    /// overwrites the value label. That label becomes the current value string with the upgrade
    /// text appended, or stays the plain value string if the upgrade text is empty.
    /// </summary>
    protected virtual void SetNormal(GearOption option, int value, int prev)
    {
        if (option == null)
        {
            return;
        }

        SetNormal(option, value);
        string labelColor = GearOptionTable.GetRarityColorStringID(option.Rarity);
        string valueString = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
        // paramInt is cast to a stat type so the gain between prev and value can be looked up.
        string upgradeString = MonoSingleton<GameItemManager>.instance.GetGloveUpgradeValue((Marlboro.Stat.StatType)option.paramInt, value, prev);

        if(string.IsNullOrEmpty(upgradeString) == false)
        {
            valueString = string.Format("{0}{1}", valueString, upgradeString);
        }
        SetOptionValue(valueString, labelColor);
    }    

    protected void SetOptionName(string text, string formatStringId = null)
    {
        SetText(_LabelName, text, formatStringId);
    }

    protected void SetOptionValue(string text, string formatStringId = null)
    {
        SetText(_LabelValue , text, formatStringId);        
    }

    /// <summary>
    /// With no format id the text is shown as it is; otherwise the text becomes the single argument
    /// of that localized format.
    /// </summary>
    protected void SetText(UILabelHelper label, string text, string formatStringId)
    {
        if(label == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(formatStringId))
        {
            label.Text = text;
        }
        else
        {
            label.Text = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format(formatStringId, text);
        }
    }

    /// <summary>
    /// Turns the whole row on or off; the container uses this to keep one slot visible.
    /// </summary>
    public void Show(bool show)
    {
        if(gameObject == null)
        {
            return;
        }
        gameObject.SetActive(show);
    }

    /// <summary>
    /// The option tooltip wins over the skill tooltip, and a skill tooltip opens only for ids of 0
    /// or more.
    /// </summary>
    public void OnTooltipPress(GameObject obj)
    {
        if (GearOptionForTooltip != null)
        { 
            UIGloveOptionTooltip.OnTooltipStart(obj, GearOptionForTooltip);
        }
        else if (skillIdForTooltip > -1)
        {
            UISkillTooltip.OnTooltipStart(obj, skillIdForTooltip);
        }
    }

    /// <summary>
    /// Uses the same priority as press, based on the fields as they are now, to decide which
    /// tooltip to end.
    /// </summary>
    public void OnTooltipRelease()
    {
        if (GearOptionForTooltip != null)
        {
            UIGloveOptionTooltip.OnTooltipEnd();
        }
        else if (skillIdForTooltip > -1)
        {
            UISkillTooltip.OnTooltipEnd();
        }
    }
}
