/*
 * Shows an option group as a reference row: the option's name and description, plus each distinct
 * rarity the group can roll. Init reads the public optionGroupID and gearOption fields, so both
 * must be set before it runs.
 */
using System;
using System.Collections.Generic;
using Marlboro;
using Marlboro.GameItem;
using Marlboro.Stat;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIGearOptionReferenceItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UISprite[] _rariry;
    [SerializeField]
    private UILabel _desc;

    public int optionGroupID;
    public GearOption gearOption;

    private UIGearOptionChangePanel _rootPanel;

    public void Init(UIGearOptionChangePanel panel)
    {
        _rootPanel = panel;

        // Every rarity slot is blanked first, so slots beyond the group's rarity count show the
        // None sprite.
        for (int i = 0; i < _rariry.Length; i++)
        {
            _rariry[i].spriteName = "None";
        }

        var optionGroup = GearOptionTable.Instance.GetOptionGroup(optionGroupID);
        var rarity = new List<int>();
        // Each rarity is collected once, however many options share it.
        foreach (var option in optionGroup.Values)
        {
            if (!rarity.Contains(option.Rarity))
                rarity.Add(option.Rarity);
        }

        // Sorts the highest rarity first. For example, rarities 1, 3, 2 become 3, 2, 1 and fill
        // the slots from the left.
        rarity.Sort((a, b) =>
        {
            if (a < b)
                return 1;
            else if (a > b)
                return -1;
            return 0;
        });

        for (int i = 0; i < rarity.Count && i < _rariry.Length; i++)
        {
            if (_rariry[i] != null)
            {
                _rariry[i].spriteName = GearOptionTable.GetRarityIconName(rarity[i]);
            }
        }

        // Both texts need a description label and an option; without them the name label keeps its
        // previous text.
        if (null != this._desc && null != this.gearOption)
        {
            _name.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Reference"),
                GearOptionTable.GetOptionName(gearOption.Type, gearOption.Param));
            this._desc.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Reference_Desc"),
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(this.gearOption.StringID));
        }
    }
}
