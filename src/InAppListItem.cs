/*
 * Fills one shop row from an InAppItemData entry and sends taps on it to buying, gifting and paid
 * name or nationality changes. Create instantiates the row prefab and calls Init. Init resolves
 * three lookups: the shop table entry and the game item for numeric non-bill products, and the
 * bill goods info for any product. The Update methods then render name, icon, amount, bonus,
 * description, price, remaining sale count and sold-out state from these lookups. Bill goods info,
 * when found, overrides the item's own hot and giftable flags, and every label goes through
 * SetLabel, which hides a label whose string id is missing or resolves to empty text.
 */
using UnityEngine;

using Marlboro;
using Marlboro.GameItem;
using Marlboro.Shop;
using Marlboro.StringTable;
using Marlboro.Xml;

using System;
using System.Collections.Generic;


using MaldivesUnity;


public class InAppListItem : MonoBehaviour {
    public UITexture itemIcon;
    public UILabelHelper labelName;
    public UILabelHelper labelDesc;
    public UILabelHelper labelAmount;
    public UISprite spriteAmount;
    public UITable tableAmount;
    public UISprite spritePrice;
    public UILabelHelper labelPrice;
    public UITable tablePrice;
    public GameObject bonusIcon;
    public UILabelHelper labelBonus;
    public GameObject hotIcon;
    public GameObject giftButton;
    public UILabelHelper remainSaleCount;
    public GameObject soldoutRoot;
    public GameObject remainSaleRoot;
#region properties
    /// <summary>
    /// Set only by Init; every Update and click method reads it, so none of them may run before
    /// Init.
    /// </summary>
    public InAppItemData itemData {
        get;
        protected set;
    }

    /// <summary>
    /// Null for bill products or non-numeric product ids, while the non-bill paths of
    /// UpdateItemAmount and UpdateItemPrice read it without a check.
    /// </summary>
    protected Marlboro.GameItem.ShopItemData _ShopItemData; // 인게임 Shop item table 관련 정보
    /// <summary>
    /// Looked up for every product by id and may be null; hot, giftable and the bill amount then
    /// fall back to itemData.
    /// </summary>
    protected Marlboro.Bill.BillGoodsInfo _ProductData; // BillGoodsInfo

    /// <summary>
    /// Found only for non-bill items; UpdateItemAmount casts it to ConsumeItemData to choose how
    /// the amount is shown.
    /// </summary>
    protected GameItemData _GameItemData;

    /// <summary>
    /// String-table id of the price format, filled with the price text built in UpdateItemPrice.
    /// </summary>
    public static readonly string PRICE_STRING_ID = "Scene_IAP_ProductPrice_Color";

    /// <summary>
    /// Bill goods info wins over the item data flag whenever it was found; the same rule applies to
    /// isGiftable.
    /// </summary>
    public bool isHot {
        get {
            if(_ProductData != null)
                return _ProductData.FamousItem;

            return itemData != null ? itemData.isHot : false;
        }
    }

    public bool isGiftable {
        get {
            if(_ProductData != null)
                return _ProductData.Giftable;

            return itemData != null ? itemData.isGiftable : false;
        }
    }

    public string ProductType {
        get {
            if(_ShopItemData==null)
                return string.Empty;

            return _ShopItemData.productType;
        }
    }
#endregion properties

    /// <summary>
    /// Loads the prefab named by data.PrefabName, attaches an instance under parent and initialises
    /// its InAppListItem; returns null when the prefab cannot be loaded, so callers must check the
    /// result.
    /// </summary>
    public static InAppListItem Create(string prefabName, GameObject parent, InAppItemData data) {
        InAppListItem item = null;

        var original = ResourceManager.LoadPrefab(data.PrefabName);
        if(original==null)
            return null;

        var go = GameObjectUtils.AttatchObject(parent.transform, original);
        item = go.GetComponent<InAppListItem>();
        item.Init(data);

        return item;
    }

    public void Init(InAppItemData data) {
        itemData = data;

        int productId;
        // Non-bill items carry numeric shop table ids; bill items skip this, so _ShopItemData
        // stays null for them.
        if(!data.isBill && int.TryParse(itemData.productID, out productId)) {
            _ShopItemData = GameItemTable.Instance.GetShopItemData(productId);
        }

        _ProductData = MaldivesPurchase.Find(data.productID);

        if(!data.isBill) {
            // int.Parse throws on a non-numeric id, so every non-bill product must have a numeric
            // productID.
            _GameItemData = GameItemTable.Instance.FindItemByProductId(int.Parse(data.productID));
        }

        // The lookups above must finish first, because every Update method reads the fields they
        // set.
        UpdateItemName();
        UpdateItemIcon();
        UpdateItemAmount();
        UpdateBonusInfo();
        UpdateItemDesc();
        UpdateItemPrice();
        UpdateItemRemainSaleCount();
        UpdateSoldoutImage();

        if(hotIcon != null) {
            bool isShow = isHot;
            hotIcon.SetActive(isShow);
        }

        if(giftButton != null) {
            bool isShow = isGiftable;
            giftButton.SetActive(isShow);
        }
    }

    private void UpdateItemName() {
        SetLabel(labelName, itemData.NameString);
    }

    private void UpdateItemIcon() {
        if(null != itemIcon && !string.IsNullOrEmpty(itemData.ImageName))
            itemIcon.mainTexture = TextureExtensions.LoadRewardTexture(itemData.ImageName);
    }

    private void UpdateItemAmount() {
        int amount = 0;
        string strAmountSprite = string.Empty;
        string strAmount = string.Empty;

        // Only consumable game items take this branch; other non-bill items keep amount 0 and show
        // no amount sprite.
        ConsumeItemData consumeItemData = _GameItemData as ConsumeItemData;
        if(consumeItemData!=null) {
            if(consumeItemData.consumeType==ConsumeType.DIAMOND) {
                strAmountSprite = MarlboroExtension.GetPriceIconName(eMoneyType.Gold);
            }
            switch(consumeItemData.consumeType) {
                case ConsumeType.STAMINA:
                    // Stamina is shown as a time: for itemCount 120, amount is 2 and the time
                    // string is built from 7200 seconds; since strAmount is then non-empty, the
                    // label shows that string, not amount.
                    amount = _ShopItemData.itemCount / 60;
                    strAmount = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetDoubleRemainTimeString(TimeSpan.FromSeconds(_ShopItemData.itemCount * 60));
                    break;
                case ConsumeType.ACCUMULATION_STAMINA:
                    amount = _ShopItemData.itemCount / 60;
                    strAmount = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetDoubleRemainTimeString(TimeSpan.FromSeconds(_ShopItemData.itemCount * 60));
                    break;
                default:
                    amount = _ShopItemData.itemCount;
                    break;
            }
        } else if(itemData.isBill) {
            strAmountSprite = MarlboroExtension.GetPriceIconName(eMoneyType.Star);
            // Prefers the store's goods amount and falls back to the item data when no bill goods
            // info was found.
            amount = _ProductData != null ? _ProductData.GoodsAmount : itemData.GoodsAmount;
        }

        if(null != spriteAmount) {
            SetSprite(spriteAmount, strAmountSprite);
        }

        if(null != labelAmount) {
            // A time string takes precedence over the numeric amount in the AmountString format.
            if(strAmount != string.Empty)
                SetLabel(labelAmount, itemData.AmountString, strAmount);
            else
                SetLabel(labelAmount, itemData.AmountString, amount);
        }

        if(tableAmount != null) {
            // Asks the NGUI table to lay out sprite and label again on its next update, since
            // their widths may have changed.
            tableAmount.repositionNow = true;
        }
    }

    private void UpdateItemPrice() {
        string strPriceSprite = string.Empty;
        string strPriceString = string.Empty;

        // Bill prices are store-formatted text with no currency icon; in-game prices show the
        // table's currency icon and the amount with group separators, e.g. 12345 becomes 12,345 in
        // an English culture.
        if(itemData.isBill) {
            strPriceString = MaldivesPurchase.GetPrice(_ProductData);
            NGUITools.SetActive(spritePrice.cachedGameObject, false);
        } else {
            strPriceSprite = MarlboroExtension.GetPriceIconName(_ShopItemData);
            strPriceString = _ShopItemData.priceAmount.ToString("n0");
            NGUITools.SetActive(spritePrice.cachedGameObject, true);
            SetSprite(spritePrice, strPriceSprite);
            // Set after SetSprite, whose ResetAspectRatio call would otherwise replace it.
            spritePrice.aspectRatio = 1f;
        }

        SetLabel(labelPrice, PRICE_STRING_ID, strPriceString);

        if(tablePrice != null) {
            tablePrice.repositionNow = true;
        }
    }

    private void UpdateItemDesc() {
        SetLabel(labelDesc, itemData.DescString);
    }

#region render
    public void UpdateItemRemainSaleCount() {
        if(null != remainSaleRoot) {
            // A limit of 0 means no sale limit, so the counter is hidden.
            bool isRemainActive = itemData.SaleLimitCount > 0;
            remainSaleRoot.SetActive(isRemainActive);
        }

        if(null != remainSaleCount && itemData.SaleLimitCount > 0) {
            int purchaseCount = MonoSingleton<GameItemManager>.instance.GetInappPurchaseCount(itemData.productID, itemData.productNo);
            // Shows limit minus purchases so far, e.g. a limit of 5 with 2 bought shows 3.
            SetLabel(remainSaleCount, "Scene_InApp_RemainSaleCount", (itemData.SaleLimitCount - purchaseCount));
        }
    }

    public void UpdateSoldoutImage() {
        if(null != soldoutRoot) {
            // Sold out only when a limit exists and the purchase count equals it exactly.
            bool soldOutFlag = itemData.SaleLimitCount != 0 && (itemData.SaleLimitCount == MonoSingleton<GameItemManager>.instance.GetInappPurchaseCount(itemData.productID, itemData.productNo));
            soldoutRoot.SetActive(soldOutFlag);
        }
    }

    private void UpdateBonusInfo() {
        // The bonus icon follows whether the bonus string id exists in the string table; SetLabel
        // applies the same test to the label.
        bool exist = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.IsExist(itemData.BonusString);
        if(bonusIcon != null)
            bonusIcon.SetActive(exist);

        SetLabel(labelBonus, itemData.BonusString);
    }
#endregion // render

    public void OnClickPurchase() {
        // Glove items open a selection popup carrying the item data instead of buying directly.
        if(itemData.GoodsType == eIAPGoodsType.GLOVE) {
            var intent = new Intent();
            intent["IN_APP_ITEM_DATA"] = itemData;
            MonoSingleton<UIPopupManager>.instance.ShowPopup(new PopupInfo("GloveSelectPopup", intent));
            return;
        }

        // When the guest check shows its own popup it returns true, and the purchase is left to
        // the callback passed in; otherwise the item is bought at once.
        bool actionPopup = UIPopupShortcut.CheckBuyItemForGuestUser(
                                            () => {
            MonoSingleton<GameItemManager>.instance.BuyItem(itemData);
        });
        if(actionPopup)
            return;

        MonoSingleton<GameItemManager>.instance.BuyItem(itemData);
    }

    public void OnClickPurchaseDiamond() {
        // Only bill products are handled here; in-game currency items return without action.
        if(!itemData.isBill)
            return;

        if(itemData.SaleLimitCount > 0) {
            int purchaseCount = MonoSingleton<GameItemManager>.instance.GetInappPurchaseCount(itemData.productID, itemData.productNo);
            // Once purchases reach the limit, a notice matching the period reset type is shown and
            // the purchase stops; any other period type stops without a notice.
            if(itemData.SaleLimitCount <= purchaseCount) {
                // 구매할 수 없음 알림
                switch(itemData.PeriodType) {
                    case PeriodResetType.LAST_WEEK_THURSDAY:
                        UIPopupUtil.ShowCommonPopup(
                            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_InappSaleLimit_LastWeekThursdayReset_Title"),
                            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_InappSaleLimit_LastWeekThursdayReset_Desc")
                            );
                        break;
                    case PeriodResetType.MONTH_BEGINNING:
                        UIPopupUtil.ShowCommonPopup(
                            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_InappSaleLimit_MonthBeginningReset_Title"),
                            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_InappSaleLimit_MonthBeginningReset_Desc")
                            );
                        break;
                    case PeriodResetType.NONE:
                        UIPopupUtil.ShowCommonPopup(
                            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_InappSaleLimit_NoReset_Title"),
                            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_InappSaleLimit_NoReset_Desc")
                            );
                        break;
                }
                return;
            }
        }

        bool actionPopup = UIPopupShortcut.CheckBuyItemForGuestUser(
            () => {
                MonoSingleton<GameItemManager>.instance.BuyItem(itemData);
            });
        if(actionPopup)
            return;

        MonoSingleton<GameItemManager>.instance.BuyItem(itemData);
    }

    public void OnClickChangeName() {

        bool actionPopup = UIPopupShortcut.CheckBuyItemForGuestUser(
                                    () => {
                                        OnPrivateChangeName();
                                    });
        if(actionPopup)
            return;

        OnPrivateChangeName();
    }

    private void OnPrivateChangeName() {
        int productId = -1;

        // 이름 변경 아이템이 아니라면 처리하지 않음
        if(itemData.isBill || !int.TryParse(itemData.productID, out productId))
            return;

        // CheckBuyItem receives OnClickChangeName as its callback, so a retry passes through the
        // guest check again; the change popup opens only when CheckBuyItem returns true.
        if(MonoSingleton<GameItemManager>.instance.CheckBuyItem(productId, true, OnClickChangeName)) {
            var intent = new Intent();
            intent.AddIntentData("InAppData", itemData);

            UIPopupUtil.ShowPopup("UINameChangePopup", intent);
        }
    }

    public void OnClickChangeNationality() {

        bool actionPopup = UIPopupShortcut.CheckBuyItemForGuestUser(
                                            () => {
                                                OnPrivateChangeNationality();
                                            });
        if(actionPopup)
            return;

        OnPrivateChangeNationality();
    }

    private void OnPrivateChangeNationality() {
        int productId = -1;

        // 국적 변경 아이템이 아니라면 처리하지 않음
        if(itemData.isBill || !int.TryParse(itemData.productID, out productId))
            return;

        // Same flow as the name change, with OnClickChangeNationality as the retry callback.
        if(MonoSingleton<GameItemManager>.instance.CheckBuyItem(productId, true, OnClickChangeNationality)) {
            var intent = new Intent();
            intent.AddIntentData("InAppData", itemData);

            UIPopupUtil.ShowPopup("UINationalityChangePopup", intent);
        }
    }

    public void OnClickGift() {
        // Uses the same giftable rule that decided the gift button's visibility in Init.
        if(!isGiftable)
            return;

        // gift popup open
        var intent = new Intent();
        intent["ITEM_DATA"] = itemData;
        // Null for bill products, since Init looks up shop table data only for numeric non-bill
        // ids.
        intent["SHOP_DATA"] = _ShopItemData;
        UIPopupUtil.ShowPopup("GiftInAppPopup", intent);
    }

    #region static method
    /// <summary>
    /// Fills a string-table format with args; a missing id yields empty text, which hides the
    /// label.
    /// </summary>
    static void SetLabel(UILabelHelper label, string strID, params object[] args) {
        string temp = string.Empty;
        if(StringTable.Instance.IsExist(strID))
            temp = StringTable.Instance.Format(strID, args);

        SetLabelText(label, temp);
    }
    static void SetLabel(UILabelHelper label, string strID) {
        string temp = string.Empty;
        if(StringTable.Instance.IsExist(strID))
            temp = StringTable.Instance.GetItem(strID);

        SetLabelText(label, temp);
    }

    /// <summary>
    /// Hides the label on null or empty text and writes Text only when shown, so a hidden label
    /// keeps its previous text.
    /// </summary>
    static void SetLabelText(UILabelHelper label, string str) {
        if(label==null)
            return;

        bool isShow = !string.IsNullOrEmpty(str);
        label.gameObject.SetActive(isShow);
        if(!isShow)
            return;

        label.Text = str;
    }

    /// <summary>
    /// An empty sprite name hides the sprite; by default the aspect ratio is reset to match the new
    /// sprite.
    /// </summary>
    static void SetSprite(UISprite sprite, string spriteName, bool resetAspect=true, bool pixelPerfect=false) {
        if(sprite==null)
            return;

        bool isShow = !string.IsNullOrEmpty(spriteName);
        sprite.gameObject.SetActive(isShow);

        if(isShow) {
            sprite.spriteName = spriteName;
            if(resetAspect)
                sprite.ResetAspectRatio();
            if(pixelPerfect)
                sprite.MakePixelPerfectKeepScale();
        }
    }
    #endregion
}
