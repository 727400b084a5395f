/*
 * Renames the clan for hard currency. On open it writes the current clan name into the input's
 * child label and shows the price and currency icon from GameCustomTable. OnInputText enables
 * submit only for 2 to 16 characters. Submitting runs the currency check, then sends
 * UpdateClanName with the input value; on the reply the popup closes and the parent tab refreshes.
 */
using System;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;
using Champion.UI;
using Marlboro.Shop;
using Marlboro.Constants;
using Marlboro.GameCustomData;

public class UIClanNameChangePopup : UIPopupActivity
{
    [SerializeField]
    UILabelHelper   _price;

    [SerializeField]
    UISprite _priceIcon;

    [SerializeField]
    UICustomButton _submitBtn;

    [SerializeField]
    UIInput _input;

    [SerializeField]
    int _nameChangeProductID;

    ShopBaseData _inappData;

    string      _changeName;
    string      _itemDesc;

    System.Action _callBack;
    UIClanManagementInfoTab _parent;

	public override void OnCreate(Intent it)
    {
        _parent = it["PARENT"] as UIClanManagementInfoTab;

        UILabel label = _input.GetComponentInChildren<UILabel>();
        // The name goes into the label text only; validation and the request read _input.value.
        if (label != null)
            label.text = MonoSingleton<ClanManager>.instance.clanInfo.Name;

        _price.DoRefresh(BaseTable<int, Marlboro.GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChangeNameCost());
        _priceIcon.spriteName = MarlboroExtension.GetPriceIconName(Marlboro.Xml.BaseTable<int, Marlboro.GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChangeNameCostCashTypeString());

        OnInputText();
    }

    public override void OnClose()
    {

    }

    public void OnSubmitName()
    {
        int cost = BaseTable<int, Marlboro.GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChangeNameCost();

        ResourceShortage.CheckHardCurrency(cost, () =>
        {
            RequestChangeName();
        });     
    }

    void RequestChangeName()
    {
        // The popup closes before the parent tab refreshes.
        MonoSingleton<ClanManager>.instance.UpdateClanName(_input.value, ()=>
        {
            OnCancel();

            _parent.OnRefresh();
        });
    }

    public void OnInputText()
    {
        int cnt = _input.value.Length;

        // Same 2 to 16 character rule as clan creation, e.g. 16 characters pass and 17 do not.
        _submitBtn.isEnabled = cnt > 1 && cnt <= 16;
    }
}
