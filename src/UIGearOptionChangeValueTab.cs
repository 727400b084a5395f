/*
 * Offers only the diamond-paid option change for one gear and keeps the tab's labels and button in
 * step with the gear and the inventory. OnEnterPanel reads the parent panel and the gear, then
 * calls UpdateOptions, which fills the gear card, the material label, the hard price and the
 * option values at current or max level. OnOptionChange checks hard currency and requests the
 * change. On success it swaps in the new gear, tells the parent panel, opens the result popup and
 * refreshes the tab.
 */
using System;
using UnityEngine;
using MaldivesUnity;
using Champion.UI.Gear;

using Marlboro.GameItem;
using Marlboro.Xml;
using Marlboro.Common;
using Marlboro.StringTable;

using Champion.UI;

public class UIGearOptionChangeValueTab : UITabActivity
{
    GearItem    gear;
    GearItemData gearData;

    /// <summary>
    /// Reads false when no toggle is assigned, so the values are then shown at the current level.
    /// </summary>
    bool ShowMaxLevel
    {
        get { return _toggleShowMaxLevel != null && _toggleShowMaxLevel.value; }
        set { if( _toggleShowMaxLevel != null ) _toggleShowMaxLevel.value = value; }
    }

    [SerializeField]
    UIGearListItem                 _myGearListItem;

    [SerializeField]
    Champion.UI.Gear.UIGearOptionContainer  _optionsNormal;
    [SerializeField]
    Champion.UI.Gear.UIGearOptionContainer  _optionsMega;

    [SerializeField]
    UIGearOptionGroupContainer       gearOptions;

    [SerializeField]
    UITable                 gearTable;

    [SerializeField]
    UIToggle                _toggleShowMaxLevel;
    [SerializeField]
    UIWidgetStyleController _styleMaxLevel;
    
    [SerializeField]
    UILabel                           _materialLabel;
    [SerializeField]
    UILabel                           _priceLabel;
    [SerializeField]
    Champion.UI.UICustomButton        _btnOptionChange;

    UIGearOptionChangePanel _gearOptionChangePanel;

    public override void OnClose()
    {
    }

    #region Update UI
    /// <summary>
    /// Called from OnEnterPanel and after each successful change; it reads gear and gearData, so
    /// both must already be set.
    /// </summary>
    void UpdateOptions()
    {
        int myOCoinCount = 0;
        GameItem ocoin = MaldivesInventory.Find(ConsumeItemTable.Instance.GetOCointItemID());
        InventoryItem tmp = null;
        if (ocoin != null)
        {
            tmp = ocoin as InventoryItem;
        }
        if (tmp != null)
        {
            myOCoinCount = tmp.ItemValue;
        }

        if (_myGearListItem != null)
        {
            _myGearListItem.init(gear, this.gameObject, true, 1, true);
        }

        // The single change button is enabled by the material check alone. For example, 10 owned
        // against 12 needed disables it and picks the plain label format.
        int dismantleOCoinCount = CommonLogicFunc.GetGearCanDismantleOCoinCount(false, gear, gearData);
        if (myOCoinCount >= dismantleOCoinCount)
        {
            _materialLabel.text = string.Format(
                StringTable.Instance.GetItem("Scene_EquipGradeUp_ValueRate_Complete"),
                myOCoinCount,
                dismantleOCoinCount);
        }
        else
        {
            _materialLabel.text = string.Format(
                StringTable.Instance.GetItem("Scene_EquipGradeUp_ValueRate"),
                myOCoinCount,
                dismantleOCoinCount);
        }
        _btnOptionChange.isEnabled = (myOCoinCount >= dismantleOCoinCount);

        // The price shown is the hard price, which matches what OnOptionChange charges.
        _priceLabel.text = string.Format(
            StringTable.Instance.GetItem("Common_RewardExpressWay_Diamond"),
            CommonLogicFunc.GetGearOptionChangePrice(true, gear, gearData));

        if (_styleMaxLevel != null)
        {
            int styleIndex = (this.ShowMaxLevel) ? 1 : 0;
            _styleMaxLevel.Select(styleIndex);
        }

        if (gearOptions != null)
        {
            gearOptions.Set(gear);
        }

        // Repositions after the groups are filled so that the table layout reflects them.
        gearTable.Reposition();

        // 옵션수치
        if (_optionsNormal != null)
        {
            int level = (this.ShowMaxLevel) ? gear.MaxLevel : gear.level;
            _optionsNormal.Set(gear, level);
        }

        if (_optionsMega != null)
        {
            int level = (this.ShowMaxLevel) ? gear.MaxLevel : gear.level;
            _optionsMega.Set(gear, level);
        }
    }
    #endregion

    #region UserEvent
    public void OnDismantle()
    {
        Intent it = new Intent();
        it["IS_SELL"] = false;

        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GearSellMode, it);
    }

    public void OnOptionList()
    {
        var it = UIGearOptionChangeListPopup.CreateContext(gear);
        UIPopupUtil.ShowPopup("GearOptionChangeListPopup", it);
    }

    public void OnOptionChange()
    {
        // The price is computed with the hard flag, and the request sends true for both flags, so
        // this handler always takes the hard-currency path.
        int price = CommonLogicFunc.GetGearOptionChangePrice(true, gear, gearData);

        ResourceShortage.CheckHardCurrency(price, () => {
            MonoSingleton<GameItemManager>.instance.RequestGearOptionChange(gear, true, true,
                (MaldivesResult result, GearItem before, GearItem after) => {
                    // 서버 메치 옵션 재조합

                    if (result.isSuccess)
                    {
                        gear = after;
                        gearData = GearItemTable.Items[gear.id];

                        // The panel receives the new gear before the popup opens.
                        _gearOptionChangePanel.SetGearItem(gear);

                        string popupName = "GearOptionChangeResultPopup";

                        // Skipped when the result popup is already showing. ONE_MORE points back
                        // to this method so the popup can start another hard change.
                        if (!MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName))
                        {
                            var it = new Intent();
                            it.AddIntentData("RESULT_GEAR", gear);
                            it.AddIntentData("ONE_MORE", new Action(OnOptionChange));

                            UIPopupUtil.ShowPopup(popupName, it);
                        }

                        // A failed result skips this block, so the tab keeps the old gear and
                        // labels.
                        UpdateOptions();
                    }
                });
        });
    }
    #endregion
    
    #region Base Imp
    public override void OnEnterPanel()
    {
        // The parcel must carry PARENT and GEAR_ITEM; gear.id is read at once, so a missing gear
        // stops the entry here.
        _gearOptionChangePanel = this.Parcel["PARENT"] as UIGearOptionChangePanel;
        gear = Parcel["GEAR_ITEM"] as GearItem;
        gearData = GearItemTable.Items[gear.id];

        UpdateOptions();
    }
    public override void OnLeavePanel()
    {
    }
    #endregion
}
