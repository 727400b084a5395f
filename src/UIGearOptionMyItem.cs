/*
 * Shows one of the player's own glove options with a checkbox, so the player can mark the options
 * to keep in the option change panel. Init reads the public gearOption field, so that field must
 * be set before Init is called. The value shown is the option's value at the item's current level.
 * The tick state lives only in which of the two check objects is active.
 */
using System;
using System.Collections.Generic;
using Marlboro;
using Marlboro.GameItem;
using Marlboro.Stat;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIGearOptionMyItem : MonoBehaviour
{
    [SerializeField]private GameObject _checkOn;
    [SerializeField]private GameObject _checkOff;

    [SerializeField]private UILabel _name;
    [SerializeField]private UILabel _optionValue;
    [SerializeField]private UISprite _rariry;
    [SerializeField]private UILabel _desc;

    public GearOption gearOption;

    private UIGearOptionChangePanel _rootPanel;

    /// <summary>
    /// Read from activeInHierarchy, so this also reads false while the row or any parent is hidden.
    /// </summary>
    public bool checkOn
    {
        get
        {
            return _checkOn.activeInHierarchy;
        }
    }
    
    public void Init(GearItem item, UIGearOptionChangePanel panel, bool first)
    {
        // Init ticks only the first row; every other row keeps its current tick.
        if(first)
            SetCheck(true);
        
        _name.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EqiupTrade_BonusOption_Desc"),
            GearOptionTable.GetOptionName(gearOption.Type, gearOption.Param));

        if (null != this._desc)
        {
            this._desc.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Desc"),
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(this.gearOption.StringID));
        }

        _rariry.spriteName = GearOptionTable.GetRarityIconName(gearOption.Rarity);

        string formatId = "Scene_EqiupTrade_BonusOption_Value";

        // The value follows the glove's level, so the same option can show different numbers on
        // gloves of different levels.
        string optionValue = GearOptionTable.GetOptionValueString(gearOption.Type, gearOption.Param, gearOption.GetValueFromLevelIndex(item.level));

        SetOptionValue(optionValue, formatId);

        _rootPanel = panel;
    }

    protected void SetOptionValue(string text, string formatStringId = null)
    {
        this.SetText(this._optionValue, text, formatStringId);
    }

    protected void SetText(UILabel label, string text, string formatStringId)
    {
        if (null == label)
            return;

        if (string.IsNullOrEmpty(formatStringId))
            label.text = text;
        else
            label.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(formatStringId, text);
    }

    public void SetCheck(bool checkOn)
    {
        // Both objects are switched together, so exactly one of them is shown.
        this._checkOn.SetActive(checkOn);
        this._checkOff.SetActive(!checkOn);
    }

    public void OnClickCheckBox()
    {
        SetCheck(!checkOn);
    }
}
