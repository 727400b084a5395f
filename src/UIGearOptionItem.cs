/*
 * Fills one row of a glove's option list: a name label, a value label, an optional rarity sprite,
 * skill icon and description. It also remembers what a press on the row should open as a tooltip.
 * Every public setter first clears the two tooltip fields, so a row reused for a locked slot or
 * another option never keeps the old tooltip. The two- and three-argument Set calls send skill
 * options to SetSkill and all others to SetNormal, and the three-argument form also appends the
 * upgrade difference to the value. OnTooltipPress and OnTooltipRelease read those same fields,
 * checking the gear option before the skill id.
 */
using System;
using System.Collections.Generic;
using Champion.UI;
using Marlboro;
using Marlboro.GameItem;
using Evdebex.Skill;
using Marlboro.Stat;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIGearOptionItem : MonoBehaviour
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
    /// Set only by SetNormal, and only when the option has a StringID; while it is non-null,
    /// presses open the glove option tooltip.
    /// </summary>
    private GearOption GearOptionForTooltip = null;
    /// <summary>
    /// -1 means no skill tooltip; SetSkill stores the skill id here only after the skill data is
    /// found.
    /// </summary>
    private int skillIdForTooltip = -1;

    private void Start()
    {
        // The arrow sprite starts hidden, and nothing in this class shows it again.
        if (null != this._spriteArrow)
            this._spriteArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Locked-slot setters replace only the name label; the value label keeps whatever it last
    /// showed.
    /// </summary>
    public void SetLockLevel(int unlockLevel)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        if (null == this._LabelName) return;
        this._LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Hide", unlockLevel);
    }

    public void SetLockExceed(int exceedCount)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        if (null == this._LabelName) return;
        this._LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Hide_LimitedOverCome", exceedCount);
    }

    public void SetLockInvalid()
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        if (null == this._LabelName) return;
        this._LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Default");
    }

    public void Set(GearOption option)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        // A null option leaves the labels untouched; only the tooltip state has been reset.
        if (null == option)
        {
            return;
        }

        // 단순 옵션명으로 셋팅
        string nameId = "Popup_GlovesInfo_GlovesOption_Unknown";
        string optionName = GearOptionTable.GetOptionName(option.Type, option.Param);
        if (option.GroupType == GearOptionGroupType.arrangement)
            optionName += BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_GlovesOptionName_Fix");

        string formatId = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_GlovesStatsValue_ExpressWay_Unknown");
        SetOptionName(optionName, nameId);
        SetOptionValue(formatId);

        // Searches this object and its children for an appear-info widget and hands it the option.
        UIOptionAppearInfo infoObj = GetComponentInChildren<UIOptionAppearInfo>();
        if (null != infoObj)
        {
            infoObj.Init(option);
        }
    }

    public void Set(GearOption option, int value)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        // option must not be null here, because its Type is read without a check.
        bool isSkill = option.Type == GearOptionType.SKILL;

        if (isSkill)
            this.SetSkill(option, value);
        else
            this.SetNormal(option, value);
    }

    public void Set(GearOption option, int value, int prev)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        bool isSkill = option.Type == GearOptionType.SKILL;

        if (isSkill)
            this.SetSkill(option, value, prev);
        else
            this.SetNormal(option, value, prev);
    }

    public void Clear()
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;

        _LabelName.Text = string.Empty;
        _LabelValue.Text = string.Empty;
    }

    protected virtual void SetSkill(GearOption option, int value)
    {
        int skillId = 0;
        // Skill options carry the skill id as text in Param; a non-numeric Param or an unknown
        // skill leaves the row unchanged and without a tooltip.
        if (false == int.TryParse(option.Param, out skillId))
            return;

        SkillItemData data = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillId);
        if (null == data)
            return;
        skillIdForTooltip = data.Skill_ID;

        if (null != this._spriteGrade)
            this._spriteGrade.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);

        if (null != this.iconSkill)
            this.iconSkill.Set(data);

        string formatId = "Popup_SkillInfo_SkillAbility_Color";

        string megpunchName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInfo_GlovesOption_MegaPunch");
        string optionName = GearOptionTable.GetOptionName(option.Type, option.Param);
        // A value equal to the count of option values counts as the top level. For example, with 5
        // values, value 5 uses the max-level text and value 3 uses the numbered level text.
        optionName = option.OptionValues.Count == value
            ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesInfo_MegaPunch_Lv_Max", optionName)
            : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesInfo_MegaPunch_Lv", value, optionName);
        SetOptionName(optionName, formatId);

        string optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
        SetOptionValue(optionValue, formatId);

        if (null != this._uiTable)
            this._uiTable.Reposition();
    }

    /// <summary>
    /// The previous level is ignored for skills, so no upgrade difference is shown.
    /// </summary>
    protected virtual void SetSkill(GearOption option, int value, int prev)
    {
        SetSkill(option, value);
    }

    protected virtual void SetNormal(GearOption option, int value)
    {
        if (null == option)
        {
            return;
        }

        // The rarity picks the colour format string used for both the name and the value.
        string formatId = GearOptionTable.GetRarityColorStringID(option.Rarity);

        if (null != this._spriteGrade)
            this._spriteGrade.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);

        // 폰트 설정
        string optionName = GearOptionTable.GetOptionName(option.Type, option.Param);

        if (option.GroupType == GearOptionGroupType.arrangement)
            optionName += BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_GlovesOptionName_Fix");

        SetOptionName(optionName, formatId);

        // 옵션 수치 폰트로 보여주기
        string optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);

        // 폰트 설정
        SetOptionValue(optionValue, formatId);

        if (null != this._desc)
        {
            this._desc.text = string.Empty;
            this._desc.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Desc"),
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(option.StringID));
        }

        // Options without a StringID get no tooltip.
        if (!string.IsNullOrEmpty(option.StringID))
            GearOptionForTooltip = option;

        // The table is laid out again because the label sizes may have changed.
        if (null != this._uiTable)
            this._uiTable.Reposition();
    }

    protected virtual void SetNormal(GearOption option, int value, int prev)
    {
        if (null == option)
        {
            return;
        }

        // Draws the whole row first; the value label is then overwritten with the value plus the
        // upgrade difference.
        SetNormal(option, value);

        string formatId = GearOptionTable.GetRarityColorStringID(option.Rarity);

        string optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);

        // paramInt must hold a value, since it is cast to a stat type. An empty delta leaves the
        // plain value.
        var delta = MonoSingleton<GameItemManager>.instance.GetGloveUpgradeValue((StatType)option.paramInt.Value, value, prev);
        if (!string.IsNullOrEmpty(delta))
            optionValue = string.Format("{0}{1}", optionValue, delta);

        // 폰트 설정
        SetOptionValue(optionValue, formatId);
    }

    protected void SetOptionName(string text, string formatStringId = null)
    {
        SetText(this._LabelName, text, formatStringId);
    }

    protected void SetOptionValue(string text, string formatStringId = null)
    {
        SetText(this._LabelValue, text, formatStringId);
    }

    protected void SetText(UILabelHelper label, string text, string formatStringId)
    {
        if (null == label)
            return;

        // Without a format id the text goes in as it is; otherwise it becomes the argument of the
        // localised format string, such as a rarity colour format.
        if (string.IsNullOrEmpty(formatStringId))
            label.Text = text;
        else
            label.Text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(formatStringId, text);
    }

    public void Show(bool show)
    {
        if (null == this.gameObject)
            return;

        this.gameObject.SetActive(show);
    }

    public void OnTooltipPress(GameObject obj)
    {
        // The gear option is checked first, and OnTooltipRelease uses the same order so that the
        // tooltip it closes matches the one opened here.
        if (GearOptionForTooltip != null)
            UIGloveOptionTooltip.OnTooltipStart(obj, GearOptionForTooltip);
        else if (skillIdForTooltip > -1)
            UISkillTooltip.OnTooltipStart(obj, skillIdForTooltip);
    }

    public void OnTooltipRelease()
    {
        if (GearOptionForTooltip != null)
            UIGloveOptionTooltip.OnTooltipEnd();
        else if (skillIdForTooltip > -1)
            UISkillTooltip.OnTooltipEnd();
    }
}
