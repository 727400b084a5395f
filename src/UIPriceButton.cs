/*
 * Fills an NGUI price button from a price and a money type. The icon sprite comes from the money
 * type, and the amount is formatted with a colour pattern chosen by gold versus cash. A price of
 * zero or less hides the icon and amount and moves the title to its parent's origin. Awake records
 * the title's designed position so SetPrice can put it back later.
 */
using System.Collections.Generic;
using Marlboro;
using Marlboro.Xml;
using UnityEngine;

public class UIPriceButton : TCImageButton
{
    public UILabel _price;
    public UISprite _priceType;
    public UILabel _priceTitle;
    
    /// <summary>
    /// Title's local position from the prefab, captured in Awake before any SetPrice call can move
    /// it.
    /// </summary>
    private Vector3 storedPos;

    public UIPriceButton()
        : base()
    {
    }

    void Awake()
    {
        if (_priceTitle != null)
        {
            storedPos = _priceTitle.transform.localPosition;
        }
    }

    public void SetPrice(int price, eMoneyType moneyType, string priceTitle)
    {
        if (_priceTitle != null)
        {
            _priceTitle.text = priceTitle;
            // The stored position is restored for a positive price, so SetPrice(0, ...) followed
            // by SetPrice(100, ...) returns the title to its original place.
            _priceTitle.transform.localPosition = price > 0 ? storedPos : Vector3.zero;
        }

        if (_priceType != null)
        {
            _priceType.spriteName = MarlboroExtension.GetPriceIconName(moneyType);
            _priceType.ResetAspectRatio();
            _priceType.cachedGameObject.SetActive(price > 0);
        }

        if (_price != null)
        {
            _price.cachedGameObject.SetActive(price > 0);

            string priceColor = (moneyType == eMoneyType.Gold) ? BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_GoldCost_Color") : BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_CashCost_Color");
            // The pattern's {0} receives the grouped amount, e.g. 1500 becomes "1,500" with the
            // current culture's separator.
            _price.text = string.Format(priceColor, price.ToString("n0"));
        }
    }
}
