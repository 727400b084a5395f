/*
 * Shows one gear option slot in one of four visual states and fills rows of such slots from gear
 * data. UIGearOptionContainer holds one UIGearOptionItem per OptionItemType, shows only the item
 * for the chosen state, and passes the data to it. The GearOptionExtension methods walk an array
 * or list of containers in slot order and give each slot the gear's option at that index along
 * with its value. When that step throws, they fall back to a locked or preview display instead.
 */
using UnityEngine;
using Marlboro.GameItem;
using Marlboro.Common;
using Marlboro.Xml;
using System.Collections.Generic;

public class UIGearOptionContainer : MonoBehaviour
{
    /// <summary>
    /// The values double as indices into Items, so their order must match the array built there.
    /// </summary>
    public enum OptionItemType
    {
        Normal,
        Skill,
        Locked,
        Unknown,
    }

    [SerializeField]
    private UIGearOptionItem    _Normal;
    [SerializeField]
    private UIGearOptionItem    _Skill;
    [SerializeField]
    private UIGearOptionItem    _Locked;
    [SerializeField]
    private UIGearOptionItem    _Unknown;

    private UIGearOptionItem[]  _Items;

    /// <summary>
    /// Built on first use in enum order; a slot left unassigned in the inspector stays null in the
    /// array.
    /// </summary>
    private UIGearOptionItem[] Items 
    {
        get 
        {
            if (_Items == null) 
            {
                _Items = new UIGearOptionItem[] { _Normal, _Skill, _Locked, _Unknown };
            }

            return _Items;
        }
    }

    /// <summary>
    /// Returns null for an index outside the array and also when that item was not assigned, so
    /// every caller checks for null before using it.
    /// </summary>
    private UIGearOptionItem GetOptionItem(OptionItemType type)
    {
        int index = (int)type;

        if (index < 0 || index >= Items.Length) 
        {
            return null;
        }

        return Items[index];
    }

    /// <summary>
    /// Calls Show(true) on the matching item and Show(false) on every other assigned item, so at
    /// most one state is visible at a time.
    /// </summary>
    public void Show(OptionItemType type)
    {
        for (int i = 0; i < Items.Length; ++i) 
        {
            if (Items[i] == null) 
            {
                continue;
            }

            bool isOn = (i == (int)type);

            Items[i].Show(isOn);
        }
    }

    /// <summary>
    /// Locked state that shows the level at which the slot unlocks; the local named normalOption
    /// holds the Locked item.
    /// </summary>
    public void Set(int unlockLevel)
    {
        Show(OptionItemType.Locked);

        UIGearOptionItem normalOption = GetOptionItem(OptionItemType.Locked);

        if (normalOption == null) 
        {
            return;
        }

        normalOption.SetLockLevel(unlockLevel);
    }

    /// <summary>
    /// Locked state keyed by a limit-break count rather than by a level.
    /// </summary>
    public void SetLockExceed(int unlockExceed)
    {
        Show(OptionItemType.Locked);

        UIGearOptionItem normalOption = GetOptionItem(OptionItemType.Locked);

        if (normalOption == null)
        {
            return;
        }

        normalOption.SetLockExceed(unlockExceed);
    }

    public void SetLockInvalid()
    {
        Show(OptionItemType.Locked);

        UIGearOptionItem normalOption = GetOptionItem(OptionItemType.Locked);

        if (normalOption == null)
        {
            return;
        }

        normalOption.SetLockInvalid();
    }

    /// <summary>
    /// This overload shows the Unknown item for any option; the max-level fallback uses it to
    /// preview an option from the slot's group.
    /// </summary>
    public void Set(GearOption option)
    {
        OptionItemType type = OptionItemType.Unknown;

        Show(type);

        UIGearOptionItem normalOption = GetOptionItem(type);

        if (normalOption == null) 
        {
            return; 
        }

        normalOption.Set(option);
    }

    /// <summary>
    /// Skill options use the Skill item and all others use the Normal item; option must not be
    /// null, because its Type is read first.
    /// </summary>
    public void Set(GearOption option, int optionValue)
    {
        OptionItemType type = (option.Type == GearOptionType.Skill) ? OptionItemType.Skill : OptionItemType.Normal;

        Show(type);

        this.Set(type, option, optionValue);
    }

    /// <summary>
    /// Chooses the item the same way, but also passes the previous value so the item receives both
    /// the old and the new value.
    /// </summary>
    public void Set(GearOption option, int optionValue, int prevValue)
    {
        OptionItemType type = (option.Type == GearOptionType.Skill) ? OptionItemType.Skill : OptionItemType.Normal;

        Show(type);

        UIGearOptionItem normalOption = GetOptionItem(type);

        if (normalOption == null)
        {
            return;
        }

        normalOption.Set(option, optionValue, prevValue);
    }

    protected void Set(OptionItemType type, GearOption option, int optionValue)
    {
        UIGearOptionItem normalOption = GetOptionItem(type);

        if (normalOption == null)
        {
            return;
        }

        normalOption.Set(option, optionValue);
    }

    /// <summary>
    /// Updates the item without calling Show, so visibility stays as it was; use it only on a slot
    /// already shown in the matching state.
    /// </summary>
    public void Refresh(GearOption option, int optionValue)
    {
        OptionItemType type = ( option.Type == GearOptionType.Skill) ? OptionItemType.Skill : OptionItemType.Normal;

        this.Set(type, option, optionValue);
    }
}

public static class GearOptionExtension
{
    /// <summary>
    /// Slot index maps to glove.Options[index]. Any exception raised while reading or evaluating
    /// the option at that index sends the slot to the catch.
    /// </summary>
    public static void OptionUISetting(this UIGearOptionContainer[] options, GearItem glove)
    {
        // curCount starts at the gear's current limit-break count and grows as slots fall back.
        int curCount = CommonLogicFunc.GetCurrentLimitBreakCount(glove);
        int maxCount = CommonLogicFunc.LimitBreakCount;

        for (int index = 0; index < options.Length; index++)
        {
            try
            {
                GearOption option = glove.Options[index];

                int optionLevelIndex = glove.GetOptionLevelIndex(option);
                options[index].Set(option, option.GetValueFromLevelIndex(optionLevelIndex));
            }
            catch
            {
                // for UI preview
                if (curCount < maxCount)
                {
                    // The pre-increment gives each failing slot the next count. With curCount 1
                    // and maxCount 3, two failing slots show 2 and 3, and any later failing slot
                    // shows the lock level from GetGearCurMaxUpgradeLevel.
                    options[index].SetLockExceed(++curCount);
                }
                else
                {
                    options[index].Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove));
                }
            }
        }
    }

    /// <summary>
    /// List form of the array overload above, with the same slot mapping and the same fallback.
    /// </summary>
    public static void OptionUISetting(this List<UIGearOptionContainer> options, GearItem glove)
    {
        int curCount = CommonLogicFunc.GetCurrentLimitBreakCount(glove);
        int maxCount = CommonLogicFunc.LimitBreakCount;

        for (int index = 0; index < options.Count; index++)
        {
            try
            {
                GearOption option = glove.Options[index];

                int optionLevelIndex = glove.GetOptionLevelIndex(option);
                options[index].Set(option, option.GetValueFromLevelIndex(optionLevelIndex));
            }
            catch
            {
                // for UI preview
                if (curCount < maxCount)
                {
                    options[index].SetLockExceed(++curCount);
                }
                else
                {
                    options[index].Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove));
                }
            }
        }
    }

    /// <summary>
    /// Shows the gear's current options. For a slot that throws, it looks up the option group that
    /// slot draws from and shows the first option the dictionary enumerates, in the Unknown state.
    /// A null gear leaves the containers untouched.
    /// </summary>
    public static void OptionUIMaxLevelSetting(this UIGearOptionContainer[] options, GearItem curGlove)
    {
        if ( curGlove == null )
            return;

        GearItemData gearItemData = GameItemTable.Instance.GetGear(curGlove.id);

        for (int index = 0; index < options.Length; index++)
        {
            try
            {
                GearOption option = curGlove.Options[index];

                int optionLevelIndex = curGlove.GetOptionLevelIndex(option);
                int resultOption = option.GetValueFromLevelIndex(optionLevelIndex);
                options[index].Set(option, resultOption);
            }
            catch
            {
                // An exception thrown inside this catch block is not handled here; it ends the
                // loop and leaves later slots unset.
                Dictionary<int, GearOption> optionDict = BaseTable<int, GearOption, GearOptionContainer, Marlboro.GameItem.GearOptionTable>.Instance.GetOptionGroup(gearItemData.OptionGroupIDs[index]);
                foreach (GearOption gearOptionValue in optionDict.Values)
                {
                    options[index].Set(gearOptionValue);
                    // The break means only the first value of the group is shown.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// List form of OptionUIMaxLevelSetting, with the same lookup and the same fallback.
    /// </summary>
    public static void OptionUIMaxLevelSetting(this List<UIGearOptionContainer> options, GearItem curGlove)
    {
        if (curGlove == null)
            return;

        GearItemData gearItemData = GameItemTable.Instance.GetGear(curGlove.id);

        for (int index = 0; index < options.Count; index++)
        {
            try
            {
                GearOption option = curGlove.Options[index];

                int optionLevelIndex = curGlove.GetOptionLevelIndex(option);
                int resultOption = option.GetValueFromLevelIndex(optionLevelIndex);
                options[index].Set(option, resultOption);
            }
            catch
            {
                Dictionary<int, GearOption> optionDict = BaseTable<int, GearOption, GearOptionContainer, Marlboro.GameItem.GearOptionTable>.Instance.GetOptionGroup(gearItemData.OptionGroupIDs[index]);
                foreach (GearOption gearOptionValue in optionDict.Values)
                {
                    options[index].Set(gearOptionValue);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Each slot shows the target's option, with the material's value as the new number and the
    /// target's value as the previous one. Both gears must be non-null, or nothing is set.
    /// </summary>
    public static void OptionUICompareSetting(this UIGearOptionContainer[] options, GearItem target, GearItem material)
    {
        if ( target == null || material == null )
            return;

        int curCount = CommonLogicFunc.GetCurrentLimitBreakCount(target);
        int maxCount = CommonLogicFunc.LimitBreakCount;

        for (int index = 0; index < options.Length; index++)
        {
            try
            {
                GearOption targetOption = target.Options[index];
                int targetOptionLevelIndex = target.GetOptionLevelIndex(targetOption);
                int targetOptionResult = targetOption.GetValueFromLevelIndex(targetOptionLevelIndex);

                GearOption resultOption = material.Options[index];
                int optionLevelIndex = material.GetOptionLevelIndex(resultOption);
                int resultOptionValue = resultOption.GetValueFromLevelIndex(optionLevelIndex);

                options[index].Set(targetOption, resultOptionValue, targetOptionResult);
            }
            catch
            {
                // for UI preview
                if (curCount < maxCount)
                {
                    // The fallback counts up from the target's limit-break count, in the same way
                    // as OptionUISetting.
                    options[index].SetLockExceed(++curCount);
                }
                else
                {
                    options[index].Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(target));
                }
            }
        }
    }
}
