/*
 * Draws the badges over a gear icon: the level or max-level text, the new mark, the
 * bonus-experience mark, the lock mark and the changed-gear mark. Init stores the item and then
 * refreshes each badge from it. Each refresh does nothing when its widget is not assigned. Slot
 * gloves skip the new mark.
 */
using System.Collections.Generic;
using Champion.UI;
using Marlboro;
using Marlboro.Common;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIGearOverlayMark : MonoBehaviour
{
    [SerializeField]
    private UINotificationIcon iconNew;
    [SerializeField]
    private GameObject _lockMark;
    [SerializeField]
    private GameObject _changeGearMark;
    [SerializeField]
    private UILabel _level;

    [SerializeField]
    private GameObject _expMark;
    [SerializeField]
    private UILabelHelper _expLabel;

    private GearItem _gearItem;

    public void Init(GearItem item, decimal addRate = 1.0m, bool isSlotGlove = false)
    {
        // A null item leaves every badge as it was.
        if (null == item)
            return;

        _gearItem = item;

        RefreshLevel();

        if (!isSlotGlove)
        {
            InitNewIcon();
        }
        
        RefreshExpMark(addRate);
        
        RefreshLockMark();
        
        RefreshIconChangeMark();
    }

    public void ClickItem()
    {
        if (null != this.iconNew)
            this.iconNew.OnClick();
    }

    private void RefreshLevel()
    {
        if (null == _level)
            return;

        // The max text appears once the level reaches or passes the current upgrade cap. For
        // example, with a cap of 20, level 20 shows the max text and level 19 shows the formatted
        // level.
        _level.text = (CommonLogicFunc.GetGearCurMaxUpgradeLevel(this._gearItem) <= this._gearItem.level)
            ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Icon_Equip_LvMax")
            : GetGearLevelString(this._gearItem.level);
    }

    private void RefreshExpMark(decimal addRate)
    {
        if (null == this._expMark)
            return;
        
        // addRate is a multiplier, and 1.0 or less hides the mark. For example, 1.5 shows the mark
        // and passes 150 to the label.
        if (addRate > 1m)
        {
            this._expMark.SetActive(true);
            if (null != _expLabel)
                _expLabel.DoRefresh((addRate * 100).Round());
        }
        else
        {
            this._expMark.SetActive(false);
        }
    }
    
    private void RefreshLockMark(GearItem item)
    {
        // Only an item with the same sn is accepted, so an update for another item leaves this
        // mark alone.
        if (null == item || _gearItem.sn != item.sn)
            return;

        this._gearItem = item;
        RefreshLockMark();
    }

    private void RefreshLockMark()
    {
        if (null == this._lockMark)
            return;
        
        // The lock mark is shown while the item is flagged NotMaterial.
        this._lockMark.SetActive(this._gearItem.NotMaterial);
    }
    
    private void RefreshIconChangeMark()
    {
        if (null == this._changeGearMark)
            return;

        // A non-zero ChangedId shows the changed-gear mark.
        this._changeGearMark.SetActive(this._gearItem.ChangedId != 0);
    }

    private void InitNewIcon()
    {
        if (null == iconNew)
            return;

        GameItemData gameItem = GameItemTable.Instance.GetItemData(this._gearItem.id);
        // Only items in the gear category get a new mark; other categories leave iconNew as it
        // was.
        if (gameItem.category != GameItemCategory.GEAR)
            return;

        GearItemData gearData = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Instance.Get(this._gearItem.id);
        if (null == gearData)
            return;
        
        // The new mark is keyed by gear type, main option type and the item's sn.
        this.iconNew.Format(gearData.gearItemType, gearData.mainOptionType, this._gearItem.sn);
        this.iconNew.Refresh();
    }

    private string GetGearLevelString(int level)
    {
        return string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Icon_Equip_Lv"), level);
    }
}
