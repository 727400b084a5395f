/*
 * Shows one glove option through one of four child items (normal, skill, locked, unknown), keeping
 * exactly one of them visible. Each public setter first calls Show with the chosen slot and then
 * passes the data to that slot's item. Options of type FLASH_SPECIAL go to the skill slot and all
 * others to the normal slot. Slots left unassigned in the inspector are skipped without error.
 */
using System;
using UnityEngine;
using Marlboro.GameItem;

[Obsolete("UIGearOptionContainer 를 사용해야 하는 것 같음")]
public class UIGloveOptionContainer : MonoBehaviour
{
    /// <summary>
    /// Each value is also an index into Items, so the order here must match the order of the array
    /// built in Items.
    /// </summary>
    public enum OptionItemType
    {
        Normal = 0,
        Skill,
        Locked,
        Unknown,
    }

    [SerializeField]
    private UIGloveOptionItem _Normal;

    [SerializeField]
    private UIGloveOptionItem _Skill;

    [SerializeField]
    private UIGloveOptionItem _Locked;

    [SerializeField]
    private UIGloveOptionItem _Unknown;

    /// <summary>
    /// Built on first access and then reused; entries stay null where the serialized field was not
    /// assigned.
    /// </summary>
    private UIGloveOptionItem[] _Items;

    private UIGloveOptionItem[] Items
    {
        get
        {
            if(_Items == null)
            {
                // Order Normal, Skill, Locked, Unknown gives indices 0 to 3, matching the enum
                // values.
                _Items = new UIGloveOptionItem[]
                {
                    _Normal,
                    _Skill,
                    _Locked,
                    _Unknown,
                };
            }
            return _Items;
        }
    }

    /// <summary>
    /// Returns null both for an out-of-range value, such as (OptionItemType)7, and for a slot whose
    /// field is empty, so every caller checks the result.
    /// </summary>
    private UIGloveOptionItem GetOptionItem(OptionItemType type)
    {
        int idx = (int)type;
        if(idx < 0 ||
            idx >= Items.Length)
        {
            return null;
        }
        return Items[idx];
    }

    /// <summary>
    /// Activates only the item whose index equals type and deactivates the rest; for example,
    /// Show(Skill) turns index 1 on and indices 0, 2 and 3 off.
    /// </summary>
    public void Show(OptionItemType type)
    {
        for(int i = 0; i < Items.Length; i++)
        {
            if (Items[i] == null)
            {
                continue;
            }
            var show = i == (int)type;
            Items[i].Show(show);
        }
    }

    /// <summary>
    /// Shows the locked slot with the unlock level as the lock text argument.
    /// </summary>
    public void Set(int unlockLevel)
    {
        Show(OptionItemType.Locked);
        var item = GetOptionItem(OptionItemType.Locked);
        if (item == null)
        {
            return;
        }
        item.SetLockLevel(unlockLevel);
    }

    public void SetLockExceed(int unlockExceed)
    {
        Show(OptionItemType.Locked);
        var item = GetOptionItem(OptionItemType.Locked);
        if (item == null)
        {
            return;
        }
        item.SetLockExceed(unlockExceed);
        
    }

    public void SetLockInvalid()
    {
        Show(OptionItemType.Locked);
        
        var item = GetOptionItem(OptionItemType.Locked);
        if (item == null)
        {
            return;
        }
        item.SetLockInvalid();
    }

    /// <summary>
    /// An option whose value is not known yet goes to the Unknown slot.
    /// </summary>
    public void Set(GearOption option)
    {
        var type = OptionItemType.Unknown;
        Show(type);
        var item = GetOptionItem(type);
        if(item == null)
        {
            return;
        }
        item.Set(option);
    }
        
    public void Set(GearOption option, int optionValue)
    {
        var type = option.Type == GearOptionType.FLASH_SPECIAL ? OptionItemType.Skill : OptionItemType.Normal;
        Show(type);        
        Set(type, option, optionValue);
    }

    /// <summary>
    /// The previous value goes with the current one so the item can show the upgrade difference.
    /// </summary>
    public void Set(GearOption option, int optionValue, int prevValue)
    {
        var type = option.Type == GearOptionType.FLASH_SPECIAL ? OptionItemType.Skill : OptionItemType.Normal;
        Show(type);

        var item = GetOptionItem(type);
        if(item == null)
        {
            return;
        }
        item.Set(option, optionValue, prevValue);
    }

    /// <summary>
    /// Fills a slot without calling Show, so visibility is left to the caller.
    /// </summary>
    protected void Set(OptionItemType type, GearOption option, int optionValue)
    {
        var item = GetOptionItem(type);
        if(item == null)
        {
            return;
        }
        item.Set(option, optionValue);
    }

    /// <summary>
    /// Unlike Set, this does not call Show; if an earlier call made a different slot visible, the
    /// data goes into a hidden item.
    /// </summary>
    public void Refresh(GearOption option, int optionValue)
    {
        var type = option.Type == GearOptionType.FLASH_SPECIAL ? OptionItemType.Skill : OptionItemType.Normal;
        Set(type, option, optionValue);
    }
}
