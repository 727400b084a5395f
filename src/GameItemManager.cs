/*
 * Keeps the local player's equipment state and turns it into shop, gacha, gear and costume
 * actions. The state covers equipped costumes, gear slots and the main glove, plus gacha price
 * tables, subscription and purchase-count data. Init(Intent) must run first: it fills the equipped
 * lists and slot map, applies them to the player model and copies the gacha tables. Until then
 * FixedUpdate's once-a-second check for expired time-limited items does nothing. Server requests
 * go through service classes, and their callbacks update the cached slots, glove and costume list.
 * Static helpers build default and "Conan" costume sets lazily from constant tables and apply them
 * to any Character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using MaldivesUnity.Core.MaldivesWWW;
using Marlboro.GameItem;
using Marlboro.Gacha;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Constants;
using Marlboro.Shop;
using Marlboro.Stat;
using Marlboro.MatchRound;
using Marlboro.Achievement;
using Marlboro.UserData;
using Marlboro.Common;
using Marlboro.Clan;
using Marlboro.Mail;
using Marlboro.TutorialStep;
using Marlboro.Bill;
using Marlboro.CostumeSet;
using Marlboro.GearSet;
using Marlboro.Security;
using Champion.Game;
using StreamReader = System.IO.StreamReader;
using Random = UnityEngine.Random;


/// <summary>
/// A single shared instance, reached elsewhere as MonoSingleton&lt;GameItemManager&gt;.instance, so
/// every field below is per-session state for the local player.
/// </summary>
public class GameItemManager : MonoSingleton<GameItemManager> {

    public readonly string _costumeNewKey = "NEW_{0}_{1}";

    /// <summary>
    /// Main glove instance, first set from the slot flagged MainSlot in InitSlot. EquipItem,
    /// UpdateSlot and a slot-2 change in RequestEquipGearSlot replace it. GetMainGlove_Slot,
    /// CheckGloveSell, RefreshGearItem and RequestGearExchange read its sn without a null check, so
    /// they expect Init to have found a main slot.
    /// </summary>
    private GearItem _myEquipGloveItem;
    /// <summary>
    /// Reference taken straight from the Init intent; EquipItem replaces entries by costume type or
    /// appends, and initDone treats a null list as "not initialised".
    /// </summary>
    private List<InventoryItem> _myEquipCostumeList;
    /// <summary>
    /// Keyed by ticket item id: ticketCount reads the common ticket id entry and CheckBuyGachaItem
    /// reads the entry for a price item's PriceItemId.
    /// </summary>
    private Dictionary<int, GachaTicketHoldingAmount> _gachaTicketHoldings; //가차 티켓

    /// <summary>
    /// Built on first read of RandomGachaPrice and then kept; it is never rebuilt, even if
    /// gachaPrice changes later.
    /// </summary>
    private Dictionary<int, List<GachaPriceItem>> randomGachaPrice;
    private Dictionary<int, List<GachaPriceItem>> gachaPrice; //상품 가격

    /// <summary>
    /// Keyed by gacha index, like gachaPrice; RandomGachaPrice walks it to decide which gachas to
    /// expose.
    /// </summary>
    private Dictionary<int, List<GachaItemSaleInfo>> gachaItemTable; //상품 별 아이템 정보

    /// <summary>
    /// Keyed by slot index. InitSlot rebuilds it from the server list, and UpdateSlot overwrites
    /// single entries or rewrites glove serials in place.
    /// </summary>
    private Dictionary<byte, GearSlotItem> _myGearSlotItems = new Dictionary<byte, GearSlotItem>();

    /// <summary>
    /// Set by BuyItem and GiftItem; RetryItemBuy resends it, and OnSuccessBuyItem and
    /// CancelRetryItemBuy clear it together with purchasingFriend and onPurchaseSucess.
    /// </summary>
    private InAppItemData purchasingItem = null;    // 구매 중인 상품 데이타
    /// <summary>
    /// Time-limited inventory items; only the top is checked for expiry each second and it is
    /// popped after a successful delete.
    /// </summary>
    private Stack<InventoryItem> cacheTimeLimitedStack;
    /// <summary>
    /// Null for a purchase for oneself; GiftItem stores the recipient so a retry can resend to the
    /// same friend.
    /// </summary>
    private long? purchasingFriend = null;      //선물해줄 friend의 memberSn

    /// <summary>
    /// Backing value for needRefreshReward; the setter can refuse a true value, so read it through
    /// the property.
    /// </summary>
    private bool _needRefreshReward = false;

    /// <summary>
    /// Plain success callback used by purchase and equip requests; PurchaseCallbackArg1 carries an
    /// Intent of result fields instead.
    /// </summary>
    public delegate void PurchaseCallback();
    public delegate void PurchaseCallbackArg1(Intent it);
    /// <summary>
    /// Callback for the purchase in flight; each purchase entry point overwrites it, and it is
    /// invoked by OnSuccessBuyItem or passed on by OnItemBuy.
    /// </summary>
    private PurchaseCallback onPurchaseSucess;

    //인앱아이템 구독패스
    private int _inappSubscriptionStatus;

    //인앱아이템 구매수량
    private List<PurchaseCountInfo> _inappPurchaseCountInfoList;

    /// <summary>
    /// Copied from the optional IS_LOGIN_RESTORE intent entry; it keeps its previous value when the
    /// entry is absent.
    /// </summary>
    public bool isLoginRestore;

    /// <summary>
    /// Price the next currency exchange must cover. CheckBuyItem, CheckGearExchange and
    /// SetCurrencyExchange write it, and SendExchangeBuyItem reads it and then resets it to 0.
    /// </summary>
    public int exchangeItemBuyCost;
    /// <summary>
    /// Action run after a successful exchange, typically to retry the purchase that lacked funds;
    /// cleared along with exchangeItemBuyCost.
    /// </summary>
    public UIPopupActivity.OnClickAction onExchangeReconfirm;


    #region MonoBehaviour Methods

    /// <summary>
    /// Seconds gathered from fixed steps since the last expiry check.
    /// </summary>
    private float deltaTime = 0.0f;

    /// <summary>
    /// The expiry check runs only after Init and once the game shop has loaded. The counter is
    /// reset to zero rather than reduced by one, so any remainder past a second is dropped. With a
    /// fixed step of 0.02 s the check runs about every 50 steps.
    /// </summary>
    private void FixedUpdate() {
        if (!initDone)
            return;

        deltaTime += Time.fixedDeltaTime;
        if (deltaTime > 1.0f) {
            CheckExpiredItems();
            deltaTime = 0.0f;
        }
    }

    #endregion

    #region Shop

    public void Buy(int productId) {
        ShopBaseData data = ShopPurchaseTable.Instance.GetPurchaseData(productId);
        if (data == null)
            return;
    }

    /// <summary>
    /// 구매 가능한 상품들의 가격 정보 (가차 미리보기에서 사용)
    /// </summary>
    public Dictionary<int, List<GachaPriceItem>> RandomGachaPrice {
        // Lazily collects the price list of every gacha that sells at least one thing other than
        // gear. An entry counts when its GameItemType is anything other than "I", or when it is an
        // "I" item whose table data exists and is not Gear. A gacha whose entries are all gear
        // items, or "I" items missing from the table, is left out.
        get {
            if (randomGachaPrice == null) {
                randomGachaPrice = new Dictionary<int, List<GachaPriceItem>>();

                // Needs gachaItemTable to be set by Init, and every gacha index in it must also be
                // a key of gachaPrice, or the Add below throws.
                var enumerator = gachaItemTable.GetEnumerator();
                while (enumerator.MoveNext()) {
                    for (int i = 0; i < enumerator.Current.Value.Count; ++i) {
                        var gItem = GameItemTable.Instance.GetItemData(enumerator.Current.Value[i].GameItemID);
                        if (enumerator.Current.Value[i].GameItemType != "I" || (gItem != null && gItem.category != GameItemCategory.Gear)) {
                            // The break stops after the first qualifying entry, so each gacha is
                            // added at most once.
                            randomGachaPrice.Add(enumerator.Current.Key, gachaPrice[enumerator.Current.Key]);
                            break;
                        }
                    }
                }
            }
            return randomGachaPrice;
        }
    }

    /// <summary>
    /// All three must hold: the shop service exists, its data has loaded, and Init has set the
    /// equipped costume list.
    /// </summary>
    private bool initDone {
        get {
            return MaldivesGameShop.Available && MaldivesGameShop.Instance.isLoaded && _myEquipCostumeList != null;
        }
    }

    public bool needRefreshReward {
        get { return _needRefreshReward; }

        // Setting true is ignored while the mail popup is showing. Setting false always applies,
        // so a pending refresh can still be cleared there.
        set {
            if (value && UIPopupManager.available && UIPopupManager.instance.IsShowPopup("MailPopup"))
                return;

            _needRefreshReward = value;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy; changes made by callers are seen by every method here.
    /// </summary>
    public List<InventoryItem> equipCostumeList {
        get {
            return _myEquipCostumeList;
        }
    }

	/// <summary>
	/// Item ID of the first equipped costume whose table data is a FaceBase, or 0 when none is
	/// equipped. CheckApplyCostume matches the same face against dependencyID values.
	/// </summary>
	public int depenencyId {
        get {
			// Expects Init to have run; the loop reads the equipped list without a null check.
			for (int i = 0; i < _myEquipCostumeList.Count; i++) {
				var item = GameItemTable.Instance.GetItemData(_myEquipCostumeList [i].id) as CostumeItemData;
                
                if (item != null && item.costumeType == CostumeType.FaceBase) {
                    return item.itemID;
				}
			}

			return 0;
        }
    }

    /// <summary>
    /// The order matters. The costume list and slots must be filled before ApplyMyAllEquipItem,
    /// which reads both, and InitSlot sets the main glove it applies. SUBSCRIPTION_STATUS is
    /// unboxed directly, so the intent must carry it as an int.
    /// </summary>
    public override void Init(Intent it) {

        _myEquipCostumeList = it["EQUIPPED_COSTUMES"] as List<InventoryItem>;
        List<GearSlotItem> slots = it["EQUIPPED_GEAR_SLOT"] as List<GearSlotItem>;
        // Also picks the main glove, so it must come before the apply step below.
        InitSlot(slots);

        // Dresses GameManager.player in the equipped costumes and main glove and recomputes gear
        // options.
        ApplyMyAllEquipItem();

        // These tables come from the gacha service at Init time; later reads use these stored
        // references.
        gachaPrice = MaldivesGacha.Instance.GachaShops;
        gachaItemTable = MaldivesGacha.Instance.GachaShopDetailInfo;
        _gachaTicketHoldings = MaldivesGacha.Instance.GachaTickets;

        // Builds the expiry stack now so FixedUpdate has something to check once initDone becomes
        // true.
        RefreshTimeLimitedStack();

        // Clears any exchange cost and reconfirm action left over from before this Init.
        SetCurrencyExchange(0, null);

        //인앱아이템 구독패스
        _inappSubscriptionStatus = (int)it["SUBSCRIPTION_STATUS"];

        //인앱 아이템 구매수량
        _inappPurchaseCountInfoList = it["PURCHASEINFO_LIST"] as List<PurchaseCountInfo>;
        // Optional entry; when absent, isLoginRestore keeps whatever it held before.
        if (it.Contains("IS_LOGIN_RESTORE")) {
            isLoginRestore = (bool)it["IS_LOGIN_RESTORE"];
        }
    }

    /// <summary>
    /// Rebuilds the slot map from scratch. A duplicate SlotIdx in the list makes Add throw. When no
    /// slot is flagged MainSlot, _myEquipGloveItem keeps its previous value.
    /// </summary>
    private void InitSlot(List<GearSlotItem> slots) {
        _myGearSlotItems.Clear();
        if (slots != null && slots.Count > 0) {
            foreach (GearSlotItem item in slots) {
                _myGearSlotItems.Add(item.SlotIdx, item);
                if (item.MainSlot) {
                    // The glove is resolved by serial number from the gear inventory and is null
                    // if the player does not own that serial.
                    _myEquipGloveItem = GetGearItemFromSn(item.GloveSn);
                }
            }
        }
    }

    public override void Init() {
        base.Init();
    }

    #region Gacha

    /// <summary>
    /// 상품 가격 정보 [gachaidx, data]
    /// </summary>
    public Dictionary<int, List<GachaPriceItem>> GachaPrice {
        // Gacha index to its list of price options, one per sales count and discount flag (see
        // GetPriceItem).
        get {
            return gachaPrice;
        }
    }

    /// <summary>
    /// 상품 구매시 얻을 수 있는 아이템 목록 [gachaidx, data]
    /// </summary>
    public Dictionary<int, List<GachaItemSaleInfo>> GachaItemTable {
        get {
            return gachaItemTable;
        }
    }

    public Dictionary<int, GachaTicketHoldingAmount> gachaTicketHoldings {
        get {
            return _gachaTicketHoldings;
        }
    }

    /// <summary>
    /// Count of the common gacha ticket held. It is 0 when holdings are not loaded, the constants
    /// are unavailable, or there is no entry for that ticket id.
    /// </summary>
    public int ticketCount {
        get {
            if (_gachaTicketHoldings == null || !Constants.available)
                return 0;

            GachaTicketHoldingAmount whiteGearItem = null;
            _gachaTicketHoldings.TryGetValue(Constants.instance._CommonticketID, out whiteGearItem);
            return whiteGearItem != null ? whiteGearItem.TicketHoldingAmount : 0;
        }
    }

    #endregion

    public int inappSubscriptionStatus {
        get {
            return _inappSubscriptionStatus;
        }
    }

    /// <summary>
    /// Stores the cost and the follow-up action that SendExchangeBuyItem will use; passing (0,
    /// null) clears a pending exchange.
    /// </summary>
    public void SetCurrencyExchange(int itemCost, UIPopupActivity.OnClickAction reconfirm) {
        exchangeItemBuyCost = itemCost;
        onExchangeReconfirm = reconfirm;
    }

    public static int LastGloveBonusRate {
        get; protected set;
    }

    #endregion

    #region Sale check
    public override void OnReset() {
    }

    /// <summary>
    /// The only test is whether the shop table has an entry for the product; no time window or
    /// stock is checked here.
    /// </summary>
    public static bool IsOnSale(int productId) {
        var shopData = BaseTable<int, ShopData, ShopContainer, ShopTable>.Instance.Get(productId);
        if (shopData == null) {
            return false;
        }
        return true;
    }
    #endregion

    #region Gear

    /// <summary>
    /// Costumes are applied first, then the main glove, which also recomputes gear options on the
    /// player.
    /// </summary>
    public void ApplyMyAllEquipItem() {
        this.ApplyMyEquipCostume();
        this.ApplyMyEquipGlove();
    }

    /// <summary>
    /// Re-syncs the cached equipped references after an item changes elsewhere. The changed item's
    /// id must exist in the item table, because category is read from the lookup without a null
    /// check. Consumables are ignored.
    /// </summary>
    public void UpdateItem(GameItem changedItem) {
        var itembase = GameItemTable.Instance.GetItemData(changedItem.id);

        switch (itembase.category) {
            case GameItemCategory.Consume:
                break;
            case GameItemCategory.Solid:
                // A costume is matched by serial number only, and the first match is replaced.
                for (int i = 0; i < _myEquipCostumeList.Count; ++i) {
                    if (_myEquipCostumeList[i].sn == changedItem.sn) {
                        _myEquipCostumeList[i] = changedItem as InventoryItem;
                        break;
                    }
                }
                break;
            case GameItemCategory.Gear:
                // The main glove is replaced only when both id and serial number match.
                if (_myEquipGloveItem.id == changedItem.id && _myEquipGloveItem.sn == changedItem.sn) {
                    _myEquipGloveItem = changedItem as GearItem;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Local state changes only after the server confirms; EquipItem then updates the cache and
    /// model, and the caller's callback runs only on success.
    /// </summary>
    public void RequestItemEquip(long itemSn, short costumeType, PurchaseCallback equipSuccess = null) {
        GameItemService.RequestItemEquip (itemSn, costumeType, (result, item) => {
            if (result.isSuccess) {
                EquipItem(item, costumeType);
                if(equipSuccess!=null)
                    equipSuccess.Invoke();
            }
        });
    }

    /// <summary>
    /// On success the existing _myEquipCostumeList is re-applied to the player; this method does
    /// not change the list itself.
    /// </summary>
    public void RequestItemEquipAll(List<KeyValuePair<long,short>> item_list, PurchaseCallback equipSuccess = null) {
        GameItemService.RequestItemEquipAll(item_list, result => {
            if (result.isSuccess) {
                ApplyMyEquipCostume();
                if(equipSuccess!=null)
                    equipSuccess.Invoke();
            }
        });
    }

    public void RequestEquipGloveLog(GearItem before, GearItem after) {
        GameItemService.RequestEquipGloveLog(before, after);
    }

    /// <summary>
    /// Applies one equip that the server has confirmed. A glove becomes the main glove, looked up
    /// by serial. Any other type replaces the equipped costume with the same costume type, or is
    /// appended when none matches, and then only that piece is applied to the player. Unknown
    /// serials are ignored.
    /// </summary>
    public void EquipItem(GameItem item, short costumeType) {
        // costumeType arrives as a short, so it is compared to the enum through casts.
        if (costumeType == (short)CostumeType.Glove) {
            GearItem glove = GetGearItemFromSn(item.sn);
            if (glove == null)
                return;

            _myEquipGloveItem = glove;
            ApplyMyEquipGlove();
        } else {
            // Costumes are looked up in the Solid category by serial; null means not owned, and
            // nothing changes.
            InventoryItem costume = MaldivesInventory.GetItem(GameItemCategory.Solid, item.sn) as InventoryItem;
            if (costume == null)
                return;

            List<CostumeItemData> equippedDatas = GetMyCostumeItemToItemData();
            bool replaced = false;
            // Only the first equipped costume of the same type is replaced, so one entry per
            // costume type is kept.
            for (int i = 0; i < _myEquipCostumeList.Count; i++) {
                CostumeItemData equippedData = GameItemTable.Instance.GetItemData(_myEquipCostumeList[i].id) as CostumeItemData;
                if (equippedData != null && (int)equippedData.costumeType == costumeType) {
                    _myEquipCostumeList[i] = costume;
                    replaced = true;
                    break;
                }
            }

            if (!replaced) {
                _myEquipCostumeList.Add(costume);
            }

            // Applies only this piece. ApplyCostume skips dependency-type parts that do not fit
            // the equipped face.
            ApplyCostume(GameManager.player, costume);
        }
    }

    /// <summary>
    /// Returns true only if the product has a shop entry and the player can pay its price type,
    /// amount and price item.
    /// </summary>
    public bool CheckBuyItem(int productId, bool popupInapp = true, UIPopupActivity.OnClickAction reconfirmCall = null, UIPopupActivity.OnClickAction onOK = null, UIPopupActivity.OnClickAction onCancel = null) {

        if (!IsOnSale(productId))
            return false;

        var shopData = BaseTable<int, ShopData, ShopContainer, ShopTable>.Instance.Get(productId);
        if(shopData == null) {
            return false;
        }

        // These are stored before the affordability check, so even when it fails, a later
        // SendExchangeBuyItem uses this product's price and reconfirm action.
        exchangeItemBuyCost = shopData.priceAmount;
        onExchangeReconfirm = reconfirmCall;

        //이하 구매 가능 여부

        if (PCDataManager.instance.CanPurchase(shopData.priceType, shopData.priceAmount, shopData.priceItemId) == false) {
            return false;
        }

        return true;
    }

    bool CheckStaminaFull(int itemID) {
        var item = GameItemTable.Instance.GetItemData(itemID);

        if (item == null)
            return false;

        if(item.category == GameItemCategory.Consume) {
            ConsumeItemData consume = item as ConsumeItemData;

            if(consume.consumeType == ConsumeType.Stamina && PCDataManager.instance.isFullStamina && PCDataManager.instance.isStaminaLimited) {
                UIPopupShortcut.OnFullStamina();
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Records the pending purchase and clears any gift recipient. Billed items are requested at
    /// once. Other items first open PurchaseInAppPopup, which receives the item and callback.
    /// </summary>
    public void BuyItem(InAppItemData itemData, PurchaseCallback PurchaseSuccess = null) {
        if (itemData == null)
            return;

        purchasingItem = itemData;
        purchasingFriend = null;
        onPurchaseSucess = PurchaseSuccess;

        if (itemData.isBill == true) {
            RequestBuyInAppItem(itemData, null, PurchaseSuccess);
        } else {
            CallPurchaseInappPopup(PurchaseSuccess);
        }
    }

    /// <summary>
    /// The popup reads the item from purchasingItem, so BuyItem must store it before this is
    /// called.
    /// </summary>
    private void CallPurchaseInappPopup(PurchaseCallback PurchaseSuccess) {
        var it = new Intent();
        it["ITEM_DATA"] = purchasingItem;
        it["PURCHASE_CALLBACK"] = PurchaseSuccess;

        UIPopupUtil.ShowPopup("PurchaseInAppPopup", it);
    }

    /// <summary>
    /// Same as BuyItem but always goes through the popup with a recipient. friendMemberIdx must be
    /// non-null, since its Value is read.
    /// </summary>
    public void GiftItem(InAppItemData itemData, long? friendMemberIdx, PurchaseCallback PurchaseSuccess = null) {
        if (itemData == null)
            return;

        purchasingItem = itemData;
        purchasingFriend = friendMemberIdx;
        onPurchaseSucess = PurchaseSuccess;

        var it = new Intent();
        it["ITEM_DATA"] = itemData;
        it["FRIEND"] = friendMemberIdx.Value;
        UIPopupUtil.ShowPopup("PurchaseInAppPopup", it);
    }

    /// <summary>
    /// Every call overwrites onPurchaseSucess with its own argument, including null. Billed items
    /// go to the string-id OnItemBuy. For other items, productID must parse as an int and pass
    /// CheckBuyItem: "1203" goes on as 1203, and "abc" returns silently.
    /// </summary>
    public void RequestBuyInAppItem(InAppItemData itemData, long? friendMemberIdx = null, PurchaseCallback PurchaseSuccess = null) {
        if (itemData == null)
            return;

        onPurchaseSucess = PurchaseSuccess;

        if (itemData.isBill) {
            OnItemBuy(itemData.productID, itemData.productNo, friendMemberIdx);
        } else {
            int productId = 0;
            if (!int.TryParse(itemData.productID, out productId))
                return;

            if (!CheckBuyItem(productId))
                return;

            OnItemBuy(productId, itemData.productNo);
        }
    }

    #region Buy
    /// <summary>
    /// For billed products this only shows the in-progress popup naming the item, or "[unknown]"
    /// when no purchase is pending.
    /// </summary>
    [Obsolete("Use ShopService instead")]
    void OnItemBuy(string productId, int productNo, long? friendMemberIdx) {
        string name = (purchasingItem == null ? "[unknown]" : purchasingItem.GetDisplayName());
        var title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GoodsPurchaseGuide_Title");

        UIPopupUtil.ShowProgressPopup(title, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GoodsPurchaseGuide_BuyingDes", name));
    }

    /// <summary>
    /// Consumables go to the consumable SendBuyItem overload, which shows progress and result
    /// popups. Every other category goes to the ShopService path with the stored success callback.
    /// A product with no matching game item does nothing.
    /// </summary>
    void OnItemBuy(int productId, int productNo) {
        GameItemData gameItemData = GameItemTable.Instance.FindItemByProductId(productId);        
        if (gameItemData == null)
            return;

        switch (gameItemData.category) {
            case GameItemCategory.Consume:
                SendBuyItem(productId, gameItemData as ConsumeItemData);
                break;
            default:
                SendBuyItem(productId, onPurchaseSucess);
                break;
        }
    }

    private void OnFaceBookLogEvent() {
    }

    /// <summary>
    /// Success path of the consumable purchase. Achievements are refreshed before the callback and
    /// panel broadcast, so listeners see updated progress. Then a completion popup shows, any open
    /// SubscriptionPopup is closed, and the pending purchase state is cleared last.
    /// </summary>
    void OnSuccessBuyItem(string title, string itemName, MaldivesResult result) {
        AchievementManager.OnRefreshItem();
        AchievementManager.OnAlways();

        if (onPurchaseSucess != null)
            onPurchaseSucess.Invoke();            
        // Every UI panel gets OnPurchaseSuccess, not only the one that started the purchase.
        MonoSingleton<UIPanelManager>.instance.BroadcastToAll("OnPurchaseSuccess");

        string descript = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GoodsPurchaseGuide_PurchaseCompletedDes", itemName);

        UIPopupUtil.ShowCommonPopup(title, descript);

        // 구독하기후 해당처리
        UIPopupActivity subscriptionpopup = UIPopupManager.instance.GetPopupActivity("SubscriptionPopup");
        if (null != subscriptionpopup) { //구독하기팝업 열려있으면
            subscriptionpopup.OnCancel();   //팝업 닫기
        }

        // Cleared after the callback ran, so a later retry has nothing to resend.
        purchasingItem = null;
        purchasingFriend = null;
        onPurchaseSucess = null;
    }

    /// <summary>
    /// Maps a failed purchase to a popup by error tag and code. Pending purchase state is not
    /// cleared here. Tags other than CLIENT and SERVER show nothing.
    /// </summary>
    void OnFailedBuyItem(string title, string itemName, MaldivesResult result) {
        switch (result.errorTag) {
            case MaldivesResult.ErrorTag.CLIENT:
                // One client code ends the flow with no popup.
                if (result.errorCode == 10008) {
                    // 변경: 팝업 및 다시 재시도 하지 않고 종료 시키는 처리
                } else if (result.errorCode == 10030
                           || result.errorCode == 10031
                           || result.errorCode == 10040) {
                    // These codes use the shared error-code popup with no restart.
                    UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode);

                } else if (result.errorCode == 10032) {
                    string popupTitle = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Error_Title");
                    string popupDesc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Client_ErrorCode_10032");
                    // Confirming this popup restarts the app through MaldivesUnityController.
                    UIPopupUtil.ShowCommonPopup(popupTitle, popupDesc, true, () => MaldivesUnityController.Instance.Restart());
                } else {
                    // Any other client code shows the generic client error with the result's
                    // detail message, and confirming restarts.
                    string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GoodsPurchaseGuide_PurchaseFailureDes_CommonClientError", result.detailMessage);
                    UIPopupUtil.ShowCommonPopup(title, desc, true, () => MaldivesUnityController.Instance.Restart());
                }
                break;
            // Server errors show one code through the shared popup; all others show the generic
            // server error with the numeric code and a restart on confirm.
            case MaldivesResult.ErrorTag.SERVER:
                if (result.errorCode == 98601) {
                    UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode);
                } else {
                    string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GoodsPurchaseGuide_PurchaseFailureDes_CommonServerError", result.errorCode);
                    UIPopupUtil.ShowCommonPopup(title, desc, true, () => MaldivesUnityController.Instance.Restart());
                }
                break;
        }
    }

    private void ShowRetryPopup(string title, string itemName, MaldivesResult result) {
        UIPopupShortcut.CreateServerRequestFailed(result, () => {
            var desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GoodsPurchaseGuide_PurchaseFailureDes", itemName);

            UIPopupUtil.ShowCommonPopup(title, desc, true, RetryItemBuy, CancelRetryItemBuy, null, null);
        });
    }
    /// <summary>
    /// Resends the stored item and recipient. No callback is passed, so RequestBuyInAppItem sets
    /// onPurchaseSucess to null for the retried attempt.
    /// </summary>
    private void RetryItemBuy() {
        if (purchasingItem != null) {
            RequestBuyInAppItem(purchasingItem, purchasingFriend);
        }
    }

    /// <summary>
    /// Abandons the pending purchase so no later success or retry uses it.
    /// </summary>
    private void CancelRetryItemBuy() {
        purchasingItem = null;
        purchasingFriend = null;
        onPurchaseSucess = null;
    }
    #endregion
    #endregion

    #region InGame Methods
    /// <summary>
    /// Reads price and price type from the loaded game shop. When the shop is unavailable or the
    /// product is unknown it returns false with 0 and an empty string.
    /// </summary>
    public bool GetProductPriceData(int productId, out int price, out string priceType) {
        GameShopProduct gameShopProduct = null;
        if (MaldivesGameShop.Available) {
            gameShopProduct = MaldivesGameShop.Instance.FindProduct(productId);
        }

        if (gameShopProduct == null) {
            price = 0;
            priceType = string.Empty;
            return false;
        }

        price = gameShopProduct.PriceAmount;
        priceType = gameShopProduct.PriceType;

        return true;
    }

    /// <summary>
    /// Same lookup as GetProductPriceData, returning 0 for an unknown product or an unavailable
    /// shop.
    /// </summary>
    public int GetProductPrice(int productId) {
        GameShopProduct gameShopProduct = null;
        if (MaldivesGameShop.Available) {
            gameShopProduct = MaldivesGameShop.Instance.FindProduct(productId);
        }

        if (gameShopProduct == null) {
            return 0;
        }

        return gameShopProduct.PriceAmount;
    }

    /// <summary>
    /// Same lookup, returning an empty string when the price type cannot be found.
    /// </summary>
    public string GetProcutPriceType(int productId) {
        GameShopProduct gameShopProduct = null;
        if (MaldivesGameShop.Available) {
            gameShopProduct = MaldivesGameShop.Instance.FindProduct(productId);
        }

        if (gameShopProduct == null) {
            return string.Empty;
        }

        return gameShopProduct.PriceType;
    }
    //만료된 아이템 스택 초기화
    public void RefreshTimeLimitedStack() {
        // Without the inventory service the existing stack is left as it is.
        if (!MaldivesInventory.Available) {
            return;
        }
        List<InventoryItem> timeLimitedItems = MaldivesInventory.GetTimeLimitItems();
        // An empty result clears the existing stack but does not create one; a null stack makes
        // IsPossibleCheckTimeLimitedItem return false.
        if (timeLimitedItems == null || timeLimitedItems.Count == 0) {
            if (cacheTimeLimitedStack != null) {
                cacheTimeLimitedStack.Clear();  //빈리스트면 초기화
            }

            return;
        }
        // The stack is built from the list in order, so the list's last item sits on top and is
        // checked first.
        cacheTimeLimitedStack = new Stack<InventoryItem>(timeLimitedItems);
    }

    /// <summary>
    /// Gate for the per-second expiry check. It needs a non-empty stack, no match in progress, no
    /// popup showing and no loading panel, so the expiry popup never interrupts these.
    /// </summary>
    bool IsPossibleCheckTimeLimitedItem() {
        if (cacheTimeLimitedStack == null || cacheTimeLimitedStack.Count <= 0) {
            return false;
        }

        if (GameManager.playing) {  //게임하는중에는 패스
            return false;
        }

        if (UIPopupManager.instance.showing || UIPanelManager.instance.IsPanelActive("LoadingPanel")) {
            return false;
        }

        return true;
    }
    //시간 제한 아이템 체크
    private void CheckExpiredItems() {
        // Only the top item is examined each tick; items beneath it are reached after the top has
        // been popped.
        if (!IsPossibleCheckTimeLimitedItem()) {
            return;
        }

        InventoryItem expiredItem = cacheTimeLimitedStack.Peek();
        if (expiredItem == null) {
            return;
        }

        // A top item that has not expired stops the check for this tick.
        if (!MaldivesInventory.IsExpired(expiredItem)) { //만료된게 없음
            return;
        }

        DeleteExpiredItems(expiredItem);
    }
    //만료된 아이템 삭제
    void DeleteExpiredItems(InventoryItem deleteItems) {
        // Asks the inventory service to delete expired items. On success it queues a popup naming
        // the item and whether it was equipped, then pops the stack. On failure the item stays on
        // top and is tried again on a later tick.
        if (!MaldivesInventory.Available) {
            return;
        }
        MaldivesInventory.Instance.DeleteExpiredItems((result) => {
            if (!result.isSuccess) {
                return;
            }

            // Equipped status is worked out when the response arrives, from the current slots and
            // costume list.
            var it = new Intent();
            it["ISEQUIP"] = IsEquipItem(deleteItems.sn);
            it["ITEM"] = GameItemTable.Instance.GetItemData(deleteItems.id);
            PopupTask task = new PopupTask(new ImmediateTrigger(),
                                           SerialTaskPriority.Default, new PopupInfo("UIBeltLayOffPopup", it));

            MonoSingleton<SerialTaskManager>.instance.AddSerialTask(task);

            // Pops the top, which is assumed to be the item just reported; the count check keeps
            // an empty stack from throwing.
            if (cacheTimeLimitedStack.Count > 0) {
                cacheTimeLimitedStack.Pop();
            }

        }, deleteItems);
    }
    //장착한 아이템인지 체크
    bool IsEquipItem(long sn) {
        //장갑
        if (IsEquipGear(sn)) {
            return true;

        }
        // After the gear slots, equipped costumes are matched by serial number.
        for (int i = 0; i < _myEquipCostumeList.Count; i++) {
            if (_myEquipCostumeList[i].sn == sn) {
                return true;
            }
        }
        return false;
    }

    //이벤트 인앱아이템이 있는지 체크
    public bool IsExistEventInAppItems(short tab) {
        // True when any product in this tab has a numeric product ID, is on sale and has a sales
        // type other than Normal. Products whose IDs do not parse are skipped.
        List<InAppItemData> inAppList = BaseTable<KeyValuePair<string, int>, InAppItemData, InAppItemContainer, InAppItemTable>.Instance.GetItems(tab);
        for (int i = 0; i < inAppList.Count; i++) {
            InAppItemData data = inAppList[i];
            int productId = 0;

            if (int.TryParse(data.productID, out productId)) {
                if (!IsOnSale(productId)) continue;

                if (data.salesType != PackageSalesType.Normal) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Updates the subscription status only when the server reply contains the key; otherwise the
    /// value from Init stays.
    /// </summary>
    public void SetSubscriptionStatus(JsonData ack) {
        if (ack.ContainsKey("SUBSCRIPTION_STATUS"))
            _inappSubscriptionStatus = (int)ack["SUBSCRIPTION_STATUS"];
    }

    /// <summary>
    /// Replaces the whole purchase-count list by re-serialising that JSON node and mapping it to
    /// PurchaseCountInfo objects.
    /// </summary>
    public void SetPurchaseinfoList(JsonData ack) {
        if (ack.ContainsKey("PURCHASEINFO_LIST")) {
            _inappPurchaseCountInfoList = JsonMapper.ToObject<List<PurchaseCountInfo>>(ack["PURCHASEINFO_LIST"].ToJson());
        }
    }

    /// <summary>
    /// ShopService purchase. A failure shows the generic server-failure popup and skips the
    /// callback. On success, achievements refresh before the caller's callback runs. The expire and
    /// rotation values are not used here.
    /// </summary>
    void SendBuyItem(int productId, PurchaseCallback PurchaseSuccess = null) {
        ShopService.RequestPurchaseShopProduct(productId, (result, expire, rotation) => {
            if (!result.isSuccess) {
                UIPopupShortcut.CreateServerRequestFailed(result);
                return;
            }

            OnFaceBookLogEvent();

            AchievementManager.OnRefreshItem();
            AchievementManager.OnAlways();

            if (PurchaseSuccess != null)
                PurchaseSuccess.Invoke();
        });
    }

    #region 정리 예정
    /// <summary>
    /// Consumable purchase through the game shop service. It does nothing while the shop is missing
    /// or busy, so a second tap during a purchase is dropped.
    /// </summary>
    [System.Obsolete("정리 예정")]
    void SendBuyItem(int productId, ConsumeItemData itemData) {
        if (!MaldivesGameShop.Available || MaldivesGameShop.Instance.isBusy) {
            return;
        }

        string itemName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(itemData.nameID);

        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GoodsPurchaseGuide_Title");
        string descript = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GoodsPurchaseGuide_BuyingDes", itemName);
        UIPopupUtil.ShowProgressPopup(title, descript);

        // The progress popup opened above is closed first in the response, before any result popup
        // opens.
        MaldivesGameShop.Instance.PurchaseGameShopProduct(productId, (result, purchaseItem, resultblackGold, changeClanExpInfo) => {
            MonoSingleton<UIPopupManager>.instance.ClosePopup(); //연결중 지우기

            if (result.isSuccess) {
                OnFaceBookLogEvent();
                // 구매 성공
                OnSuccessBuyItem(title, itemName, result);

                // Clan experience is updated only after a successful purchase, from the change
                // info returned with it.
                MonoSingleton<ClanManager>.instance.UpdateClanExpChangeInfo(changeClanExpInfo);
            } else {
                // 구매 실패
                OnFailedBuyItem(title, itemName, result);
            }
        });
    }
    #endregion
    /// <summary>
    /// Converts premium currency into gold to cover exchangeItemBuyCost. When the converted cost
    /// exceeds the balance, the shortage popup shows and no request is sent. The reconfirm action
    /// runs only on success, and the stored cost and action are cleared whatever the outcome.
    /// </summary>
    public void SendExchangeBuyItem() {
        if (!MaldivesGameShop.Available || MaldivesGameShop.Instance.isBusy) {
            return;
        }

        // The stored cost is converted by CommonLogicFunc before comparing; the comparison uses
        // the balance GetMoney(true) returns.
        if ((CommonLogicFunc.GetCurrencyExchangeDiaCost(exchangeItemBuyCost)) > MarlboroExtension.GetMoney(true)) {  //blackgold
            UIPopupShortcut.ShowShortagePopup();
            return;
        }

        // Closes the current popup, the one that offered the exchange, before the request goes
        // out.
        MonoSingleton<UIPopupManager>.instance.ClosePopup(); //연결중 지우기
        MaldivesGameShop.Instance.ExchangeGoldByCash(exchangeItemBuyCost, (result) => {
            if (result.isSuccess) {
                if (onExchangeReconfirm != null) {
                    onExchangeReconfirm.Invoke();
                }
            }
            // Runs on failure as well, so a failed exchange cannot be confirmed later with stale
            // data.
            SetCurrencyExchange(0, null);
        });
    }

    /// <summary>
    /// Count for an exact product ID and product number pair; 0 when the list is not loaded or has
    /// no such pair.
    /// </summary>
    public int GetInappPurchaseCount(string productId, int productNo) {
        if (_inappPurchaseCountInfoList == null) {
            return 0;
        }

        PurchaseCountInfo countInfo = _inappPurchaseCountInfoList.Find(info => (info.ProductID == productId && info.ProductNo == productNo));
        if (countInfo == null) {
            return 0;
        }

        return countInfo.PurchaseCount;
    }
    #endregion
    #region Face Dependency

    /// <summary>
    /// Loaded once from "materials/silhouette" and cached in a static field shared by all
    /// instances; it loads again if the cached reference compares equal to null.
    /// </summary>
    public static Material SilhouetteMaterial {
        get {
            if (silhouetteMaterial == null) {
                silhouetteMaterial = ResourceManager.Load<Material>("materials/" + "silhouette");
            }

            return silhouetteMaterial;
        }
    }
    private static Material silhouetteMaterial = null;

    /// <summary>
    /// Static caches for the default and Conan outfits; null means not built yet, and the getters
    /// below build them on first use.
    /// </summary>
    static private List<InventoryItem> _DefaultCostumes;
    static private List<InventoryItem> _ConanCostumes;

    /// <summary>
    /// Nullable so that null means "not initialised", separate from any real item id.
    /// </summary>
    static private int? _DefaultGearItemId;
    static private int? _ConanGearItemId;

    /// <summary>
    /// Set after actions that change owned costumes or gloves; RequestRefreshCostume and
    /// RequestRefreshGloves act only while their flag is true.
    /// </summary>
    public bool needRefreshCostume = false;
    public bool needRefreshGloves = false;

    /// <summary>
    /// Building on first read fills both the costume list and defaultGearItemId in one
    /// InitDefaultCostume call.
    /// </summary>
    static private List<InventoryItem> defaultCostumes
    {
        get
        {
            if (_DefaultCostumes == null)
                InitDefaultCostume();
            return _DefaultCostumes;
        }
        set
        {
            _DefaultCostumes = value;
        }
    }

    static private List<InventoryItem> conanCostumes
    {
        get
        {
            if (_ConanCostumes == null)
                InitConanCostume();
            return _ConanCostumes;
        }
        set
        {
            _ConanCostumes = value;
        }
    }

    /// <summary>
    /// Reading this triggers InitDefaultCostume when unset, which also rebuilds the default costume
    /// list.
    /// </summary>
    static private int defaultGearItemId
    {
        get
        {
            if (_DefaultGearItemId == null)
                InitDefaultCostume();
            return _DefaultGearItemId.Value;
        }
        set
        {
            _DefaultGearItemId = value;
        }
    }

    /// <summary>
    /// Same lazy pattern as the default glove, reading the Conan glove id from the constants table.
    /// </summary>
    static private int conanGearItemId {
        get {
            if (_ConanGearItemId == null)
                InitConanCostume();
            return _ConanGearItemId.Value;
        }
        set {
            _ConanGearItemId = value;
        }
    }

    /// <summary>
    /// Builds a random outfit from a random FaceBase. That face's dependency data supplies the
    /// default hair, mustache and accessory, and clothes, pants and shoes are each picked at
    /// random. It returns null when no face exists or the face has no dependency data.
    /// </summary>
    static public List<InventoryItem> GetRandomCostumes() {
        CostumeItemTable table = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance;
        CostumeItemData face = table.GetRandomItem(CostumeType.FaceBase);
        if (face == null)
            return null;

        FaceDependencyData info = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.GetFaceDependencyInfo(face.itemID);
        if (info == null)
            return null;

        List<InventoryItem> costumes = new List<InventoryItem>();

        // AddDefaultCostumeItem drops ids missing from the item table, so the list can be shorter
        // than seven.
        AddDefaultCostumeItem(costumes, face.itemID);
        AddDefaultCostumeItem(costumes, info.defaultHairID);
        AddDefaultCostumeItem(costumes, info.defaultMustacheID);
        AddDefaultCostumeItem(costumes, info.defaultAccID);
        // A type with no random item is skipped, leaving that part to whatever the caller keeps.
        var randomTypes = new CostumeType[] { CostumeType.Clothes, CostumeType.Pants, CostumeType.Shoes };
        foreach (CostumeType type in randomTypes) {
            CostumeItemData item = table.GetRandomItem(type);
            if (item != null)
                AddDefaultCostumeItem(costumes, item.itemID);
        }

        return costumes;
    }

    /// <summary>
    /// Default outfit for a given face: the face, its dependent hair, mustache and accessory, and
    /// the constant default clothes, pants, shoes and expression. It returns null, not an empty
    /// list, when the face has no dependency data.
    /// </summary>
    static public List<InventoryItem> GetDefaultCostumes(int faceItemId) {
        List<InventoryItem> costumes = new List<InventoryItem>();

        FaceDependencyData info = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.GetFaceDependencyInfo(faceItemId);
        if (info == null)
            return null;

        AddDefaultCostumeItem(costumes, faceItemId);
        AddDefaultCostumeItem(costumes, info.defaultHairID);
        AddDefaultCostumeItem(costumes, info.defaultMustacheID);
        AddDefaultCostumeItem(costumes, info.defaultAccID);
        // These default ids come from GetDefaultCostumeID, which reads the constants table.
        AddDefaultCostumeItem(costumes, GetDefaultCostumeID(CostumeType.Clothes));
        AddDefaultCostumeItem(costumes, GetDefaultCostumeID(CostumeType.Pants));
        AddDefaultCostumeItem(costumes, GetDefaultCostumeID(CostumeType.Shoes));
        AddDefaultCostumeItem(costumes, GetDefaultCostumeID(CostumeType.Expression));
        return costumes;
    }

    /// <summary>
    /// Eight Conan parts, each read from the constants table as a double and cast to int; ids
    /// missing from the item table are dropped.
    /// </summary>
    static public List<InventoryItem> GetConanCostumes() {
        List<InventoryItem> costumes = new List<InventoryItem>();
        AddDefaultCostumeItem(costumes, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_TOP_ID]); // top : conan default shirt
        AddDefaultCostumeItem(costumes, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_HEAD_ID]); // hair : conan default hair
        AddDefaultCostumeItem(costumes, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_PANTS_ID]); // pants : conan default pants
        AddDefaultCostumeItem(costumes, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_FACE_ID]); // face section : conan default face 
        AddDefaultCostumeItem(costumes, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_EFC_ID]); // dependency : conan default dependency 
        AddDefaultCostumeItem(costumes, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_SHOES_ID]); // shoes : conan default shoes
        AddDefaultCostumeItem(costumes, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_MUSTACHE_ID]); // mustache : conan default mustache
        AddDefaultCostumeItem(costumes, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_ACC_ID]); //acc : conan default hand
        return costumes;
    }

    /// <summary>
    /// Applies the default outfit and then the default glove. The null check is extra, since the
    /// getter already builds on demand.
    /// </summary>
    static public void ApplyDefaultCostumes(Character target) {
        if (defaultCostumes == null)
            InitDefaultCostume();

        ApplyCostumes(target, defaultCostumes);
        ApplyGlove(target, defaultGearItemId);
    }

    static public void ApplyConanCostumes(Character target) {
        if (conanCostumes == null)
            InitConanCostume();

        ApplyCostumes(target, conanCostumes);
        ApplyConanGlove(target);
    }

    static public void ApplyConanGlove(Character target) {
        ApplyGlove(target, conanGearItemId);
    }

    /// <summary>
    /// When the face has no dependency data nothing is applied, including the glove.
    /// </summary>
    static public void ApplyDefaultCostumes(Character target, int faceItemId) {
        List<InventoryItem> costumes = GetDefaultCostumes(faceItemId);

        if (costumes == null || costumes.Count == 0)
            return;

        ApplyCostumes(target, costumes);

        ApplyGlove(target, defaultGearItemId);
    }

    /// <summary>
    /// When GetDefaultCostumes returns null the cache stays null, so the next read of
    /// defaultCostumes runs this again.
    /// </summary>
    static private void InitDefaultCostume() {
        int faceItemId = GetDefaultCostumeID(CostumeType.FaceBase);
        defaultCostumes = GetDefaultCostumes(faceItemId);
        defaultGearItemId = GetDefaultCostumeID(CostumeType.Glove);
    }

    /// <summary>
    /// Also used through the conanGearItemId getter, so both Conan caches are filled together.
    /// </summary>
    static private void InitConanCostume() {
        conanCostumes = GetConanCostumes();
        conanGearItemId = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_GLOVE_ID];
    }

    /// <summary>
    /// Wraps an item id in a bare InventoryItem with ItemValue 0 and no serial set here, for
    /// display only; ids absent from the item table are skipped.
    /// </summary>
    static private void AddDefaultCostumeItem(List<InventoryItem> items, int itemId) {

        if (GameItemTable.Instance.GetItemData(itemId) == null)
            return;

        var inventoryItem = new InventoryItem() {
            id = itemId, ItemValue = 0
        };
            
        items.Add(inventoryItem);
    }


    #endregion

    #region Gacha

    public delegate void GachaPurchaseDelegate(Intent it);

    /// <summary>
    /// Pre-checks a gacha purchase. It fails while the gacha service is missing or busy, for a null
    /// item, or when the player level is outside UserMinLevel to UserMaxLevel inclusive: level 15
    /// passes for 10 to 20 and level 21 fails. saleIdx and reconfirm are not used here.
    /// </summary>
    protected bool CheckBuyGachaItem(GachaPriceItem item, int saleIdx, UIPopupActivity.OnClickAction reconfirm = null) {
        
        if (!MaldivesGacha.Available || MaldivesGacha.Instance.isBusy)
            return false;

        if (item == null)
            return false;

        if (PCDataManager.instance.level < item.UserMinLevel || PCDataManager.instance.level > item.UserMaxLevel)
            return false;
        
        long curGold = 0;
        bool? isBonus = null;   // null : common, false : gold, true : cash

        // Gold and the "K" currency check against non-bonus money, cash checks against bonus
        // money; the balance fetched here is not passed to CheckMoney.
        if (item.PriceType == "G") { //골드
            curGold = PCDataManager.instance.money;
            isBonus = false;
        } else if (item.PriceType == "K") { //킬리
            curGold = PCDataManager.instance.SpiritGold;
            isBonus = false;
        } else if (item.PriceType == "C") { //캐시
            curGold = PCDataManager.instance.totalCash; //결제 캐시
            isBonus = true;            
        } else if (item.PriceType == "T") { //가챠 티켓

            // Tickets bypass CheckMoney and decide here: holding 3 tickets for a price of 5 shows
            // the popup and fails, holding 5 succeeds.
            if (_gachaTicketHoldings != null && _gachaTicketHoldings.ContainsKey(item.PriceItemId)) {
                curGold = _gachaTicketHoldings[item.PriceItemId].TicketHoldingAmount;

                if (item.PriceAmount > curGold) {
                    UIPopupUtil.ShowCommonPopup(
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_WantGlovesTicket_Title"),
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_WantGlovesTicket_Desc"));
                    return false;
                } else {
                    return true;
                }
            } else {
                UIPopupUtil.ShowCommonPopup(
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_WantGlovesTicket_Title"),
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_WantGlovesTicket_Desc"));
                return false;
            }
        }

        // The final affordability check for currency price types, with the bonus flag chosen
        // above.
        if (!UIPopupShortcut.CheckMoney(item.PriceAmount, isBonus.Value))
            return false;

        return true;
    }

    /// <summary>
    /// Purchases the sale entry saleIdx of the item's gacha after CheckBuyGachaItem passes. The
    /// caller's function runs only on success, with an Intent of rewards, reward count and bonus
    /// item; failures show the server-failure popup.
    /// </summary>
    public void RequestBuyGachaItem(GachaPriceItem priceItem, int saleIdx, GachaPurchaseDelegate function) {
        if (!CheckBuyGachaItem(priceItem, saleIdx))
            return;

        MaldivesGacha.Instance.PurchaseGachaItem(priceItem.GachaIdx, saleIdx, (result, rewardList, profile, ticketRemainAmount, discountData, bonus_item) => {
            if (result.isSuccess) {
                // Keys read by the result screen: ITEMS is the reward list, ITEMCOUNT its length
                // and BONUSITEM the extra reward.
                Intent it = new Intent();
                it["ITEMS"] = rewardList;
                it["ITEMCOUNT"] = rewardList.Count;
                it["BONUSITEM"] = bonus_item;

                needRefreshGloves = true;   // 장갑 산 후에는 장갑 빨리 보여줘야하니까 갱신

                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlways();

                function(it);
            } else {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    /// <summary>
    /// Falls back to the collect icon when the table is missing, the gacha is unknown or its price
    /// list is null; otherwise the first price entry's box name is used.
    /// </summary>
    public string GetGachaBoxImageName(int gachaID) {
        if (gachaPrice == null || !gachaPrice.ContainsKey(gachaID))
            return GetGachaBoxImageName(null as GachaPriceItem);

        return GetGachaBoxImageName(gachaPrice[gachaID] == null ? null : gachaPrice[gachaID][0]);
    }

    /// <summary>
    /// Builds the sprite name from the box name: a box named "X" gives "TCH_gacha_ico_X".
    /// </summary>
    public string GetGachaBoxImageName(GachaPriceItem item) {
        return item == null ? "TCH_gacha_ico_Collect" : string.Format("TCH_gacha_ico_{0}", item.GachaboxName);
    }

    /// <summary>
    /// Looks up the localised name under "Common_GoodsName_" plus the item's GachaName; item must
    /// be non-null.
    /// </summary>
    public string GetCommonGoodsName(GachaPriceItem item) {
        return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_GoodsName_{0}", item.GachaName));
    }

    /// <summary>
    /// First price entry of the gacha matching both the sales count and the discount flag; null for
    /// an unknown gacha or no match.
    /// </summary>
    public GachaPriceItem GetPriceItem(int gachaidx, int salesCount, bool isDiscountSales) {
        if (!gachaPrice.ContainsKey(gachaidx))
            return null;

        List<GachaPriceItem> list = gachaPrice[gachaidx];
        for (int i = 0; i < list.Count; ++i) {
            if (list[i].SalesCount == salesCount && list[i].IsDiscountSales == isDiscountSales)
                return list[i];
        }

        return null;
    }

    /// <summary>
    /// Discount as a fraction of the regular price for the same sales count. A regular 300 and a
    /// discounted 240 give 60 / 300 = 0.2. A discounted price above the regular one clamps to 0. It
    /// returns 0 for a null item, an unknown gacha or no non-discount entry.
    /// </summary>
    public float GetDiscountRate(GachaPriceItem discountItem) {
        float rate = 0;

        if (discountItem != null && GachaPrice.ContainsKey(discountItem.GachaIdx)) {
            List<GachaPriceItem> priceList = MonoSingleton<GameItemManager>.instance.GachaPrice[discountItem.GachaIdx];
            for (int i = 0; i < priceList.Count; ++i) {
                if (priceList[i].SalesCount == discountItem.SalesCount && priceList[i].IsDiscountSales == false) {
                    // The float cast makes this a float division; an int division would round 60 /
                    // 300 down to 0.
                    rate = Mathf.Clamp01((float)(priceList[i].PriceAmount - discountItem.PriceAmount) / priceList[i].PriceAmount);
                    break;
                }
            }
        }

        return rate;
    }

    #endregion

    #region Glove

    /// <summary>
    /// 장착된 장갑 - 아이템의 정보가 실시간으로 변경됨에 유의
    /// </summary>
    public GearItem GetMainGlove() {
        // Which glove counts as "main" depends on the game mode. Replays use the recorded player
        // glove. Photo-match modes use a Conan or recorded glove when the player is not using
        // their own character. Any other case, or a null from those lookups, falls back to the
        // player's own main glove.
        if (GameManager.instance.curGameMode != null
            && (GameManager.instance.curGameMode.ModeId == GameType.ReplayWaitMode ||
                                 GameManager.instance.curGameMode.ModeId == GameType.ReplayFightMode)) {
            GearItem item = ReplayService.GetPlayerMainGlove();
            if (item != null) return item;
        } else if (GameManager.instance.curGameMode != null && GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchWaitMode) {
            if (PhotoMatchManager.instance.isPlayerUseMyCharacter == false) {
                // Looked up by item id in the player's own inventory, so it is null if the player
                // does not own that glove, and the fallback then applies.
                GearItem item = GetGearItem(conanGearItemId);
                if (item != null) return item;
            }
        } else if (GameManager.instance.curGameMode != null && GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchFightMode) {
            if (PhotoMatchManager.instance.isPlayerUseMyCharacter == false) {
                GearItem item = PhotoMatchManager.instance.GetPlayerMainGlove();
                if (item != null) return item;
            }
        }

        // Live inventory object: later server updates to it are visible through this reference.
        return _myEquipGloveItem;
    }

    /// <summary>
    /// First slot whose glove serial equals the main glove's; null when the main glove sits in no
    /// slot.
    /// </summary>
    public GearSlotItem GetMainGlove_Slot() {
        foreach (var item in _myGearSlotItems) {
            if (item.Value.GloveSn == _myEquipGloveItem.sn) {
                return item.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds an owned item by item id, not serial; the as-cast gives null when the match is not a
    /// GearItem.
    /// </summary>
    public GearItem GetGearItem(int itemId) {
        return MaldivesInventory.Find(itemId) as GearItem;
    }

    /// <summary>
    /// Scans owned gear and calls find_result with the item id of each glove that has a SkillID
    /// option whose Param equals the skill id as text. Skill 305 matches Param "305". Several
    /// matching gloves mean several callbacks.
    /// </summary>
    void FindGloveIdBySkillId(int skill_id, System.Action<int> find_result) {
        if (!MaldivesInventory.Available)
            return;

        var gloveItemList = MaldivesInventory.GetItems(GameItemCategory.Gear);
        if (gloveItemList == null)
            return;

        for (int i = 0; i < gloveItemList.Count; ++i) {
            var gearItem = gloveItemList[i] as GearItem;
            if (gearItem == null)
                continue;

            // Null options are skipped so a sparse option list cannot throw here.
            if (gearItem.Options.Find(option =>
            {
                if (option == null)
                    return false;

                return option.Type == GearOptionType.SkillID && option.Param == skill_id.ToString();
            }) != null) {
                if (find_result != null)
                    find_result.Invoke(gearItem.id);
            }
        }
    }

    /// <summary>
    /// Null when no glove has the skill, otherwise one entry per match. Each entry is looked up
    /// again by item id through GetGearItem rather than taken from the matched instance.
    /// </summary>
    public List<GearItem> GetGearItemInFromSkillID(int skill_id) {
        List<GearItem> gloveList = null;

        FindGloveIdBySkillId(skill_id, (glove_id) =>
        {
            if (gloveList == null)
                gloveList = new List<GearItem>();

            gloveList.Add(MonoSingleton<GameItemManager>.instance.GetGearItem(glove_id));
        });

        return gloveList;
    }

    /// <summary>
    /// 보유중인 장갑 - 아이템의 정보가 실시간으로 변경됨에 유의
    /// </summary>
    public GearItem GetGearItemFromSn(long sn) {
        // Live inventory object by serial number, or null when the serial is not owned gear.
        return MaldivesInventory.GetItem(GameItemCategory.Gear, sn) as GearItem;
    }

    /// <summary>
    /// False for null gear, gear without table data or gear flagged disableEquip. Armour whose main
    /// option is jab or hook needs the player level to reach the matching constant: with a
    /// requirement of 10, level 9 fails. Everything else may be equipped.
    /// </summary>
    public bool CanEquip(GearItem gear) {
        if (gear == null)
            return false;

        var itemData = gear.GetItemData<GearItemData>();
        if (itemData == null || itemData.disableEquip == true)
            return false;

        var level = MonoSingleton<PCDataManager>.instance.level;
        // Only armour has level rules; the inner switch falls out to the break for other main
        // options, so they are allowed.
        switch (itemData.gearItemType) {
            case GearItemType.Armour:
                switch (itemData.mainOptionType) {
                    case MainOptionType.jab:
                        var jablevel = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.JAB_GLOVE_USE_LEVEL];
                        return level >= jablevel;
                    case MainOptionType.hook:
                        var hooklevel = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.HOOK_GLOVE_USE_LEVEL];
                        return level >= hooklevel;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// One entry per input serial, in order, with null kept for serials that are not owned, so the
    /// counts always match.
    /// </summary>
    public List<GearItem> GetGloveListFromSn(List<long> snList) {
        if (snList == null)
            return null;

        List<GearItem> gloveList = new List<GearItem>();
        for (int i = 0; i < snList.Count; i++) {
            gloveList.Add(GetGearItemFromSn(snList[i]));
        }

        return gloveList;
    }

    /// <summary>
    /// Swaps in a server-updated glove. The main glove reference is replaced when serials match,
    /// and options are recomputed only when the glove sits in some slot, since only slotted gear
    /// feeds the player's stats.
    /// </summary>
    public void RefreshGearItem(GearItem refreshGearItem) {
        if (_myEquipGloveItem.sn == refreshGearItem.sn)
            _myEquipGloveItem = refreshGearItem;

        if (this.IsEquip(refreshGearItem))
            this.RefreshGearOptions();
    }
    #region 글러브 강화

    /// <summary>
    /// Upgrades a glove with material gloves after CheckGloveLevelUp passes. sucessAction runs only
    /// on success, with the new and previous glove. IS_LEVELUP compares levels, so going from 3 to
    /// 4 is true and staying at 3 is false.
    /// </summary>
    public void RequestGearUpgrade(long itemSn, List<long> materialItemSn, string priceType, PurchaseCallbackArg1 sucessAction) {
        if (!CheckGloveLevelUp(itemSn, materialItemSn))
            return;

        // Level and clone are taken before the request because the inventory object is live and
        // will show the upgraded values once the response arrives.
        var prevLevel = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(itemSn).level;
        var prevGlove = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(itemSn).Clone();

        GameItemService.RequestGearUpgrade(itemSn, materialItemSn, priceType, (result, resultGear) => {
            if (result.isSuccess) {
                this.RefreshGearItem(resultGear);

                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlways();

                Intent it = new Intent();
                it["ISSUCCESS"] = true;
                it["ITEM"] = resultGear;
                it["PREV_ITEM"] = prevGlove;
                it["IS_LEVELUP"] = resultGear.level > prevLevel;
                sucessAction(it);
            }
        });
    }

    #endregion

    #region 슬롯

    /// <summary>
    /// Puts a glove in a slot. On success, a change to slot 2 (the value GloveMainSlotIndex holds)
    /// makes that glove the main one and re-applies its model, then the slot map and gear options
    /// are updated. The caller's callback runs whether or not the request succeeded.
    /// </summary>
    public void RequestEquipGearSlot(byte slotIdx, long gloveSn, GameItemService.OnEquipGearSlot result) {
        GameItemService.EquipGearSlot (slotIdx, gloveSn, (update_result, changedSlot) => {
            if(update_result.isSuccess) {
                // The slot index is compared with the literal 2 here, while other methods use
                // GloveMainSlotIndex.
                var mainslot = changedSlot.SlotIdx == 2;
                if (mainslot) {
                    var newGlove = GetGearItemFromSn(changedSlot.GloveSn);
                    if (newGlove != null) {
                        _myEquipGloveItem = newGlove;
                        this.ApplyGlove (GameManager.player, _myEquipGloveItem);
                    }
                }

                // Runs for every successful change, main slot or not, so option stats always
                // follow the slot contents.
                this.UpdateSlot(changedSlot);
            }
            if(result != null) {
                result (update_result, changedSlot);
            }
        });
    }

    /// <summary>
    /// Empties a slot; on success the returned slot replaces the cached one and options are
    /// recomputed. The callback always runs.
    /// </summary>
    public void RequestReleaseGloveSlot(byte slotIdx, GameItemService.OnReleaseGloveSlot result) {
        GameItemService.ReleaseGloveSlot(slotIdx, (update_result, changedSlot) => {
            if(update_result.isSuccess) {
                this.UpdateSlot(changedSlot);
            }

            if(result != null) {
                result(update_result, changedSlot);
            }
        });
    }
    #endregion

    #region 진화

    /// <summary>
    /// Grades up a glove. When the target sat in any slot and a result glove came back, every slot
    /// and the main glove are moved from the old serial to the result's serial. The callback always
    /// runs.
    /// </summary>
    public void RequestGearGradeUp(long target, GameItemService.OnGearGradeUp callback) {
        GameItemService.RequestGearGradeUp (target, (result, resultGear) => {
            if(result.isSuccess) {
                var equipGlove = this.IsEquipGear (target);
                if (equipGlove && resultGear != null) {
                    this.UpdateSlot (target, resultGear.sn);
                }
            }

            if (callback != null) {
                callback (result, resultGear);
            }
        });
    }

    /// <summary>
    /// The indexer adds the slot when its index is new and replaces it otherwise.
    /// </summary>
    private void UpdateSlot(GearSlotItem slot) {
        _myGearSlotItems [slot.SlotIdx] = slot;
        this.RefreshGearOptions ();
    }

    /// <summary>
    /// Moves every slot reference from one serial to another by changing the cached slot objects in
    /// place. If the main glove had the old serial it is replaced by the inventory glove with the
    /// new one and re-applied. Options are recomputed only when a slot changed.
    /// </summary>
    private void UpdateSlot(long from, long to) {
        bool update = false;
        foreach(var slot in _myGearSlotItems) {
            if(slot.Value.GloveSn == from) {
                slot.Value.GloveSn = to;
                update = true;
            }
        }

        // The replacement is looked up fresh from inventory; if it is missing, ApplyGlove returns
        // early and the main glove becomes null.
        if(_myEquipGloveItem!=null && _myEquipGloveItem.sn==from ) {
            GearItem updateGlove = MaldivesInventory.GetItem (GameItemCategory.Gear, to) as GearItem;
            _myEquipGloveItem = updateGlove;
            this.ApplyGlove (GameManager.player, updateGlove);
        }

        if (update) {
            this.RefreshGearOptions ();
        }
    }

    #endregion

    #region 판매
    /// <summary>
    /// Forwards to the service and passes the result through; no cached slot or glove state changes
    /// here.
    /// </summary>
    public void RequestGearSell(List<long> gearSnList, GameItemService.OnGearSell result) {
        GameItemService.GearSell(gearSnList, (update_result) => {
            if(result != null) {
                result(update_result);
            }
        });
    }
    #endregion

    #region 해체
    /// <summary>
    /// Same pass-through as RequestGearSell, for breaking gloves down.
    /// </summary>
    public void RequestGearDecomposition(List<long> gearSnList, GameItemService.OnGearDecomposition result) {
        GameItemService.GearDecomposition(gearSnList, (update_result) => {
            if(result != null) {
                result(update_result);
            }
        });
    }

    #endregion

    #region 장갑 합성
    /// <summary>
    /// Gear that currently drives stats. Replays and photo matches without the player's own
    /// character use recorded lists. Otherwise every slot's glove, armour included, is resolved by
    /// serial, skipping serials that are not owned, in dictionary order.
    /// </summary>
    public List<GearItem> GetEquipGears() {
        if (GameManager.instance.curGameMode != null
         && (GameManager.instance.curGameMode.ModeId == GameType.ReplayWaitMode || GameManager.instance.curGameMode.ModeId == GameType.ReplayFightMode)) {
            List<GearItem> gearItems = ReplayService.GetPlayerEquipGears();
            if (gearItems != null) return gearItems;
        } else if (GameManager.instance.curGameMode != null && (GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchWaitMode || GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchFightMode)) {
            if (PhotoMatchManager.instance.isPlayerUseMyCharacter == false) {
                List<GearItem> gearItems = PhotoMatchManager.instance.GetPlayerEquipGears();
                if (gearItems != null) return gearItems;
            }
        }

        List<GearItem> gears = new List<GearItem>();
        
        // Every slot counts, not only the glove slots 2 to 4.
        var equipSlotList = _myGearSlotItems.GetEnumerator();
        while(equipSlotList.MoveNext()) {
            GearItem gear = GetGearItemFromSn(equipSlotList.Current.Value.GloveSn);
            if(gear != null) {
                gears.Add(gear);
            }
        }
        return gears;
    }
    /// <summary>
    /// Table data of an owned gear by serial; null when the serial is not owned or has no
    /// GearItemData.
    /// </summary>
    public GearItemData GetGearItemDataFromSn(long sn) {
        GearItem gear = GetGearItemFromSn(sn);
        if(gear == null) {
            return null;
        }

        return GameItemTable.Instance.GetItemData(gear.id) as GearItemData;
    }

    /// <summary>
    /// Combines two gloves. itemSn must be owned, since its id is read before the request so
    /// TARGETID reports the target's id from before the exchange. On success options are
    /// recomputed, an Intent describes the result and the glove list is flagged for refresh.
    /// </summary>
    public void RequestGearExchange(long itemSn, long materialItemSn, PurchaseCallbackArg1 requestResult) {

        int itemid = GetGearItemFromSn(itemSn).id;

        GameItemService.RequestGearExchange(itemSn, materialItemSn, (result, combineResult, gloveItem) => {
            if (result.isSuccess) {
                var it = new Intent();
                this.RefreshGearOptions();  // 장착작이라면 옵션이 바뀌므로 갱신해줌

                it["ITEM"] = gloveItem;
                // EQUIP is true when either input glove was the main glove.
                it["EQUIP"] = _myEquipGloveItem.sn == materialItemSn || _myEquipGloveItem.sn == itemSn;
                it["RESULT"] = combineResult.isSuccess;
                it["TARGETID"] = itemid;
                needRefreshGloves = true;   // 합쳐서 보여줄 거 생각하면 받아와야 함
                requestResult(it);
            }
        });
    }

    /// <summary>
    /// Does nothing unless a refresh was flagged. The flag is cleared only on success, so a failed
    /// request is retried on the next call, and the callback runs only on success.
    /// </summary>
    public void RequestRefreshGloves(System.Action request_Result) {
        if (needRefreshGloves == false)
            return;

        GameItemService.RequestGloves((result, glove_list) => {
            if (result.isSuccess) {
                needRefreshGloves = false;

                if (request_Result != null)
                    request_Result();
            }
        });
    }
    #endregion

    /// <summary>
    /// Whether to show the "new" mark for a glove serial. The stored flag under "GearNewMark_" plus
    /// the serial defaults to "True". It is then forced false for unowned serials, the basic glove,
    /// any slotted glove, the main glove, or a level above 1.
    /// </summary>
    public bool IsNewGearItem(long sn) {
        string key = string.Format("GearNewMark_{0}", sn);
        // The flag is stored as text and parsed back, so a serial never saved reads as "True".
        bool isNew = bool.Parse(MaldivesUnity.Util.CommonUtil.GetString(key, true.ToString()));

        GearItem gearItem = GetGearItemFromSn(sn);
        if (!GameItemManager.available || gearItem == null) {
            return false;
        }
        
        if (gearItem.id == (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.BASIC_GLOVE_ID]) {
            isNew = false;
        }

        // Any slot counts as equipped here, not only the main slot.
        if (MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(sn) != null) {
            isNew = false;
        }

        GearItem mainGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
        if (mainGlove != null && sn == mainGlove.sn) {
            isNew = false;
        }

        if (gearItem.level > 1) {   //레벨 1이 넘어가면 new 마크 해제한다
            isNew = false;
        }

        return isNew;
    }

    /// <summary>
    /// Compares serials with the mode-aware GetMainGlove, so in a replay the replay's glove is the
    /// main one.
    /// </summary>
    public bool IsMainGlove(GearItem glove) {
        if (glove == null)
            return false;

        var main = GetMainGlove();
        if (main == null)
            return false;

        return main.sn == glove.sn;
    }

    /// <summary>
    /// The item must be non-null; its serial is checked against every slot.
    /// </summary>
    public bool IsEquip(GearItem item) {
        return IsEquipGear(item.sn);
    }

    /// <summary>
    /// True when any slot, glove or armour, holds this serial.
    /// </summary>
    public bool IsEquipGear(long sn) {
        foreach (var slot in _myGearSlotItems.Values) {
            if (slot.GloveSn == sn) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Applies a glove by item id from table data alone, with no gear-type check and no set
    /// override; used for the default and Conan gloves.
    /// </summary>
    static void ApplyGlove(Character target, int itemId) {

        GearItemData gear = GameItemTable.Instance.GetItemData(itemId) as GearItemData;
        if (gear == null)
            return;

        var parts = target.GetPartsNames();
        PartsAsset.SetPartsName(ref parts, CostumeType.Glove, gear.partsName);
        target.Equip(parts);
    }

    /// <summary>
    /// Applies an owned glove to a character's model. Only gear whose table type is Glove is
    /// applied.
    /// </summary>
    public void ApplyGlove(Character target, GearItem gloveItem) {
        if(gloveItem==null) {
            return;
        }

        GearItemData gear = GameItemTable.Instance.GetItemData(gloveItem.id) as GearItemData;
        if(gear==null || gear.gearItemType != GearItemType.Glove) { 
            return;
        }

        var parts = target.GetPartsNames();

        //세트장착된 경우
        string partsName = null;
        // A set the target wears that includes this glove supplies its own part name in place of
        // the glove's.
        var _setComponent = target.GearSet;
        if (_setComponent != null && _setComponent.Contains(gloveItem)) {//장갑 세트 데이터에 들어있는 경우
            partsName = _setComponent.SetData.PartsName;
        } else {
            partsName = gear.partsName;
        }
        PartsAsset.SetPartsName(ref parts, CostumeType.Glove, partsName);
        target.Equip (parts);
    }


    /// <summary>
    /// The glove model comes from the mode-aware main glove and the stats from the mode-aware
    /// equipped gear list.
    /// </summary>
    public void ApplyMyEquipGlove() {
        GearItem myMainGlove = GetMainGlove();
        this.ApplyGlove(GameManager.player, myMainGlove);
        RefreshGearOptions();
    }

    /// <summary>
    /// Recomputes the player's gear options from whatever GetEquipGears reports for the current
    /// mode.
    /// </summary>
    void RefreshGearOptions() {
        List<GearItem> gears = this.GetEquipGears ();
        ApplyGearOptions(GameManager.player, gears);
    }

    /// <summary>
    /// Applies gear options to a character. For an enemy, the player's options are re-applied
    /// first. Then the two sides swap their stat-down entries, so an enemy with {A:2} and a player
    /// with {B:1} end as enemy {B:1} and player {A:2}. Both recompute their stats afterwards.
    /// </summary>
    public void ApplyGearOptions(Character target, List<GearItem> gears) {
        target.ApplyGearOptions(gears);

        if (GameManager.IsEnemy(target)) {
            RefreshGearOptions();

            Dictionary<StatType, ev_int> enemyStatDowns = new Dictionary<StatType, ev_int>();
            Dictionary<StatType, ev_int> playerStatDowns = new Dictionary<StatType, ev_int>();

            // Both sets are copied before either is cleared; clearing first would lose the values
            // to be swapped.
            foreach (var statDown in target.stats.statDownLevels) {
                enemyStatDowns.Add(statDown.Key, statDown.Value);
            }

            foreach (var statDown in GameManager.player.stats.statDownLevels) {
                playerStatDowns.Add(statDown.Key, statDown.Value);
            }

            target.stats.statDownLevels.Clear();
            GameManager.player.stats.statDownLevels.Clear();

            foreach (var statDown in playerStatDowns) {
                target.stats.statDownLevels.Add(statDown.Key, statDown.Value);
            }

            foreach (var statDown in enemyStatDowns) {
                GameManager.player.stats.statDownLevels.Add(statDown.Key, statDown.Value);
            }

            // Forces both stat blocks to recompute with the swapped stat-down entries.
            target.stats.ApplyForceValidate();
            GameManager.player.stats.ApplyForceValidate();
        }
    }

    /// <summary>
    /// Maps a glove-shop sort tab to a shop filter; any tab not listed maps to ALL.
    /// </summary>
    public eGloveShopType GetGloveShopType(UIGloveShopTap.eSortOrder sortOrder) {
        eGloveShopType shopType = eGloveShopType.ALL;
        switch (sortOrder) {
            case UIGloveShopTap.eSortOrder.GLOVE_MEGAPUNCH:
                shopType = eGloveShopType.MEGA_PUNCH;
                break;
            case UIGloveShopTap.eSortOrder.GLOVE_JAB:
                shopType = eGloveShopType.POWER_JAB;
                break;
            case UIGloveShopTap.eSortOrder.GLOVE_HOOK:
                shopType = eGloveShopType.POWER_HOOK;
                break;
            case UIGloveShopTap.eSortOrder.GLOVE_UPPERCUT:
                shopType = eGloveShopType.POWER_UPPERCUT;
                break;
            case UIGloveShopTap.eSortOrder.GLOVE_HP:
                shopType = eGloveShopType.HP;
                break;
        }
        return shopType;
    }

    /// <summary>
    /// Same mapping for the gear-management screen, which also has armour HP and defence tabs;
    /// other sort orders give ALL.
    /// </summary>
    public eGearManagementType GetGearShopType(eSortOrder sortOrder) {
        eGearManagementType shopType = eGearManagementType.ALL;
        switch (sortOrder) {
            case eSortOrder.GLOVE_MEGAPUNCH:
                shopType = eGearManagementType.MEGA_PUNCH;
                break;
            case eSortOrder.GLOVE_JAB:
                shopType = eGearManagementType.POWER_JAB;
                break;
            case eSortOrder.GLOVE_HOOK:
                shopType = eGearManagementType.POWER_HOOK;
                break;
            case eSortOrder.GLOVE_UPPERCUT:
                shopType = eGearManagementType.POWER_UPPERCUT;
                break;
            case eSortOrder.ARMOR_HP:
                shopType = eGearManagementType.HP;
                break;
            case eSortOrder.ARMOR_DEF:
                shopType = eGearManagementType.DEF;
                break;
        }
        return shopType;
    }

    /// <summary>
    /// Dresses a character in a full costume list. Items without costume table data are skipped,
    /// and nothing happens for an empty result. The body-shape animation comes from the first item
    /// that has face dependency data.
    /// </summary>
    static public void ApplyCostumes(Character target, List<InventoryItem> costumeList) {
        if (target == null || costumeList == null || costumeList.Count == 0)
            return;

        List<CostumeItemData> costumes = GetCostumeItemData(costumeList);
        if (costumes == null || costumes.Count == 0)
            return;

        string[] parts = target.GetPartsNames();
        string animName = GetBodyShapeName(costumeList);

        // These four part types are reset first, so when the new list has no item of one of them
        // that part ends up reset instead of keeping the previous outfit's piece.
        PartsAsset.ResetPartsName(ref parts, CostumeType.Dependency);
        PartsAsset.ResetPartsName(ref parts, CostumeType.FaceSection);
        PartsAsset.ResetPartsName(ref parts, CostumeType.Expression);
        PartsAsset.ResetPartsName(ref parts, CostumeType.Belt);

        for (int i = 0; i < costumes.Count; ++i) {
            PartsAsset.SetPartsName(ref parts, costumes[i].costumeType, costumes[i].partsName);
            // Each applied costume also has its "new" mark cleared.
            costumes[i].ResetNewCostume();
        }

        target.Equip(parts, animName);

        // Option bonuses are built from the inventory items, not the table data, when the
        // character supports costume options.
        if (target.costumeOption != null)
            target.costumeOption.BuildItemOptions(costumeList);
    }

    /// <summary>
    /// Posts the resolved face dependency JSON to "FaceInfo/UpdateFaceInfo" and ignores the
    /// response.
    /// </summary>
    private void SendDependencyData(JsonData input, int faceID) {
        MaldivesUnityController.Instance.SendPacket("FaceInfo/UpdateFaceInfo", input, (result, req, ack) =>
        {
        });
    }

    /// <summary>
    /// Part types that depend on the chosen face and are re-resolved whenever the face changes.
    /// </summary>
    bool isDependencyItemType(CostumeType type)
    {
        return type == CostumeType.FaceSection || type == CostumeType.Dependency || type == CostumeType.Head;
    }

    /// <summary>
    /// After a face change, re-resolves hair, face section and dependency parts. Each uses the
    /// player's saved choice when it is set and owned, else the table default when owned, else the
    /// part is left as it is. The chosen ids are stored in determineFaceDependencyInfo and sent to
    /// the server.
    /// </summary>
    void ApplyFaceItemDependency(ref string[] parts, int faceItemID) {

        // Player-specific choices from FaceDependencyInfoFromServer; may be null when none were
        // saved.
        FaceDependencyData faceDependencyInfo = MonoSingleton<GameItemManager>.instance.GetFaceDependencyInfo(faceItemID);

        // Table defaults for this face; without them nothing is changed or sent.
        FaceDependencyData defaultFaceDependencyInfo = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.GetFaceDependencyInfo(faceItemID);

        if (defaultFaceDependencyInfo == null)
            return;

        //디폴트 얼굴아이템 업데이트
        determineFaceDependencyInfo.faceItemID = faceItemID;

        // The request always names the face, even when no dependent part is resolved.
        JsonData input = new JsonData();
        input["FACE_ITEM_ID"] = faceItemID;

        for (int i = 0; i < parts.Length; ++i) {
            PartsData partsData = PartsAsset.instance[parts[i]];
            GameItem sendItem = null;

            if (partsData == null)
                continue;

            CostumeType type = (CostumeType)partsData.Type;
            // Parts of any other type are skipped and keep their current names.
            if (isDependencyItemType(type))
            {
                // A type with no table default is left as it is, even when a saved choice exists.
                int? defaultItemId = defaultFaceDependencyInfo[type];
                if(defaultItemId == null)
                {
                    continue;
                }

                // A null or zero saved entry means no choice, so the owned default is tried.
                if (faceDependencyInfo == null || faceDependencyInfo[type] == null || faceDependencyInfo[type] == 0) {
                    sendItem = MaldivesInventory.Find(defaultItemId.Value);
                } else {
                    // A saved choice the player no longer owns falls back to the default; when
                    // neither is owned, sendItem stays null and the part is kept.
                    sendItem = MaldivesInventory.Find(faceDependencyInfo[type].Value);
                    if (sendItem == null) {
                        sendItem = MaldivesInventory.Find(defaultItemId.Value);
                    }
                }

            }
            else
            {
                continue;
            }

            if (sendItem != null) {
                CostumeItemData costumeItemData = GameItemTable.Instance.GetItemData(sendItem.id) as CostumeItemData;
                parts[i] = costumeItemData.partsName;

                // FaceSection is recorded as the mustache and Dependency as the accessory,
                // matching the JSON keys.
                switch (costumeItemData.costumeType) {
                    case CostumeType.FaceSection:
                        determineFaceDependencyInfo.defaultMustacheID = sendItem.id;
                        input["MUSTACHE_ITEM_ID"] = sendItem.id;
                        break;
                    case CostumeType.Dependency:
                        determineFaceDependencyInfo.defaultAccID = sendItem.id;
                        input["ACC_ITEM_ID"] = sendItem.id;
                        break;
                    case CostumeType.Head:
                        determineFaceDependencyInfo.defaultHairID = sendItem.id;
                        input["HAIR_ITEM_ID"] = sendItem.id;
                        break;
                    default:
                        break;
                }
            }
        }

        SendDependencyData(input, faceItemID);
    }

    /// <summary>
    /// Resolves the owned item to costume table data; non-costume items are ignored.
    /// </summary>
    public void ApplyCostume(Character target, InventoryItem costumeItem) {
        CostumeItemData costumeItemData = GameItemTable.Instance.GetItemData(costumeItem.id) as CostumeItemData;
        if (costumeItemData == null)
            return;

        ApplyCostume(target, costumeItemData);
    }

    /// <summary>
    /// A costume with dependencyID 0 fits any face; otherwise the player must have the FaceBase
    /// with that item ID equipped.
    /// </summary>
    bool CheckApplyCostume(CostumeItemData dest) {
        if (dest.dependencyID == 0) return true;
        for (int i = 0; i < _myEquipCostumeList.Count; i++) {
            var item = GameItemTable.Instance.GetItemData(_myEquipCostumeList[i].id) as CostumeItemData;

            if (item != null && item.costumeType == CostumeType.FaceBase && item.itemID == dest.dependencyID) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Changes one part on a character. Dependency-type parts that do not fit the equipped face are
    /// refused. A new FaceBase also re-resolves its dependent parts and picks the body-shape
    /// animation; other types equip with no animation name.
    /// </summary>
    public void ApplyCostume(Character target, CostumeItemData costumeItemData) {
        if (costumeItemData == null)
            return;

        if (isDependencyItemType(costumeItemData.costumeType) && CheckApplyCostume(costumeItemData)==false) {
            //이전에 받은 디펜던시의 의미가 없어진다.
            return;
        }

        string[] parts = target.GetPartsNames();
        PartsAsset.SetPartsName(ref parts, costumeItemData.costumeType, costumeItemData.partsName);

        // Only a face change triggers dependency resolution and a server update.
        bool applyFaceItemDependency = costumeItemData.costumeType == CostumeType.FaceBase;
        string animName = null;

        if (applyFaceItemDependency) {
            ApplyFaceItemDependency(ref parts, costumeItemData.itemID);

            animName = GetBodyShapeName(costumeItemData.itemID);
        }
            
        target.Equip(parts, animName);
    }

    /// <summary>
    /// First non-empty shape animation among the items, in list order; null when none has one.
    /// </summary>
    static private string GetBodyShapeName(List<InventoryItem> items) {
        for (int i = 0; i < items.Count; ++i) {
            InventoryItem costumeItem = items[i];
            string name = GetBodyShapeName(costumeItem.id);

            if (string.IsNullOrEmpty(name) == false)
                return name;
        }

        return null;
    }

    /// <summary>
    /// Shape animation comes from the face dependency table, so only items with an entry there, in
    /// practice faces, return a name.
    /// </summary>
    static public string GetBodyShapeName(int itemId) {
        FaceDependencyData fdd = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.GetFaceDependencyInfo(itemId);
        return fdd != null ? fdd.shapeAnimName : null;
    }

    /// <summary>
    /// Re-applies the whole cached list to the player, resetting the four part types ApplyCostumes
    /// clears.
    /// </summary>
    public void ApplyMyEquipCostume() {
        ApplyCostumes(GameManager.player, _myEquipCostumeList);
    }

    /// <summary>
    /// True when the item is the constant default for its costume type; types without a default get
    /// -1 and match no normal item ID.
    /// </summary>
    public bool isDefaultCostume(CostumeItemData item) {
        if (item == null)
            return false;

        if (GetDefaultCostumeID(item.costumeType) == item.itemID) {
            return true;
        }

        return false;
    }

    bool IsDefaultFaceDependencyItem(CostumeItemData item) {
        FaceDependencyData fdd = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.GetFaceDependencyInfo(item.dependencyID);
        if (fdd != null) {
            int? value = fdd[item.costumeType];
            if (value != null && value.Value == item.itemID) {
                return true;
            }
        }
        return false;
    }

    public List<CostumeItemData> GetMyCostumeItemToItemData() {
        return GetCostumeItemData(_myEquipCostumeList);
    }

    /// <summary>
    /// Returns an empty list for null input and drops items that have no costume table data, so the
    /// result can be shorter than the input.
    /// </summary>
    static public List<CostumeItemData> GetCostumeItemData(List<InventoryItem> items) {
        List<CostumeItemData> array = new List<CostumeItemData>();

        if (items != null) {
            for (int i = 0; i < items.Count; ++i) {
                CostumeItemData value = GameItemTable.Instance.GetItemData(items[i].id) as CostumeItemData;
                if (value == null)
                    continue;

                array.Add(value);
            }
        }

        return array;
    }

    /// <summary>
    /// Default item id per costume type from the constants table. FaceSection maps to the default
    /// mustache and Dependency to the default dependency. Types not listed return -1.
    /// </summary>
    static public int GetDefaultCostumeID(CostumeType type) {
        switch (type) {
            case CostumeType.Head:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DEFAULT_HAIR_ID];
            case CostumeType.FaceBase:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.FACEITEM_EPISODE];
            case CostumeType.Glove:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.BASIC_GLOVE_ID];
            case CostumeType.Car:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DEFAULT_CAR_ID];
            case CostumeType.Clothes:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DEFAULT_CLOTHS_ID];
            case CostumeType.Shoes:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DEFAULT_SHOES_ID];
            case CostumeType.Pants:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DEFAULT_PANTS_ID];
            case CostumeType.Expression:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DEFAULT_EXPRESSION_ID];
            case CostumeType.FaceSection:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DEFAULT_MUSTACHE_ID];
            case CostumeType.Dependency:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DEFAULT_DEPENDENCY_ID];
            default:
                return -1;
        }
    }

    /// <summary>
    /// Matches by item id, so any equipped instance of that item counts.
    /// </summary>
    public bool IsEquipCostume(int itemId) {
        if (_myEquipCostumeList == null || _myEquipCostumeList.Count == 0) {
            return false;
        }
        return (_myEquipCostumeList.Find(o => o.id == itemId) != null);
    }

    /// <summary>
    /// True only when every item of the set is equipped; an unknown or empty set gives false.
    /// </summary>
    public bool IsEquipSetCostume(int setType) {
        var setItems = CostumeItemTable.Instance.findAllSetItem(setType);
        if (setItems == null || setItems.Count == 0) { return false; }

        int equip = 0;
        foreach (var item in setItems) {
            if (IsEquipCostume(item.itemID)) {
                equip++;
            }
        }

        return equip == setItems.Count;
    }

    /// <summary>
    /// First equipped costume of the type, or null; expects the equipped list to be loaded.
    /// </summary>
    public CostumeItemData GetEquipCostume(CostumeType type) {
        foreach (var item in _myEquipCostumeList) {
            CostumeItemData itemData = GameItemTable.Instance.GetItemData(item.id) as CostumeItemData;
            if (itemData != null && itemData.costumeType == type) {
                return itemData;
            }
        }

        return null;
    }

    /// <summary>
    /// Null when nothing is equipped, otherwise a possibly empty list of equipped instances with
    /// this item id.
    /// </summary>
    public List<InventoryItem> GetEquipCostumeItemInMyList(int itemId) {
        if (_myEquipCostumeList == null || _myEquipCostumeList.Count == 0) {
            return null;
        }
        return _myEquipCostumeList.FindAll(o => o.id == itemId);
    }

    /// <summary>
    /// Counts the costume as owned when it is in the inventory or equipped.
    /// </summary>
    public bool IsOwnCostume(int itemId) {
        if (MaldivesInventory.IsOwnItem(itemId) || IsEquipCostume(itemId)) {
            return true;

        }
        return false;
    }

    /// <summary>
    /// Null entries are skipped; an empty or null set is never complete.
    /// </summary>
    public bool IsCompleteSetCostume(List<CostumeItemData> setItems) {
        if (setItems == null || setItems.Count == 0)
            return false;

        foreach (var item in setItems) {
            if (item != null && IsOwnCostume(item.itemID) == false) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Costumes of one type that are active, plus inactive ones the player owns so they still show.
    /// It returns null instead of an empty list.
    /// </summary>
    public List<CostumeItemData> GetCostumeItemDataByType(CostumeType type) {
        List<CostumeItemData> itemList = new List<CostumeItemData>();
        List<CostumeItemData> costumeList = GameItemTable.Instance.GetCostumeList();
        foreach (CostumeItemData item in costumeList) {
            if (item.costumeType != type)
                continue;

            if (item.IsActive == false && MaldivesInventory.IsOwnItem(item.itemID) == false)
                continue;

            itemList.Add(item);
        }
        if (itemList.Count == 0) {
            return null;
        }

        return itemList;
    }

    /// <summary>
    /// Filters the type's list to costumes with at least one owned instance; null when there are
    /// none.
    /// </summary>
    public List<CostumeItemData> GetMyCostumeItemDataByType(CostumeType _type) {
        List<CostumeItemData> itemList = GetCostumeItemDataByType(_type);
        List<CostumeItemData> myList = null;
        if (itemList != null) {
            for (int i = 0; i < itemList.Count; i++) {
                if (GetCostumeItemsInMyList(itemList[i].itemID).Count > 0) {
                    if (myList == null) {
                        myList = new List<CostumeItemData>();
                    }
                    myList.Add(itemList[i]);
                }
            }
        }
        return myList;
    }

    /// <summary>
    /// All owned instances of an item id that are InventoryItem; never null, possibly empty.
    /// </summary>
    public List<InventoryItem> GetCostumeItemsInMyList(int itemId) {
        List<InventoryItem> itemList = new List<InventoryItem>();

        List<GameItem> myItem = MaldivesInventory.FindAll(itemId);
        if (myItem != null && myItem.Count > 0) {
            for (int i = 0; i < myItem.Count; i++) {
                InventoryItem itemData = myItem[i] as InventoryItem;
                if (itemData == null)
                    continue;

                itemList.Add(itemData);
            }
        }
        return itemList;
    }

    /// <summary>
    /// Costumes whose linked achievement reward the player has claimed; null table entries are
    /// skipped.
    /// </summary>
    public List<CostumeItemData> GetPurchasableCostumesWithTP() {
        List<CostumeItemData> itemList = new List<CostumeItemData>();

        List<CostumeItemData> costumeList = GameItemTable.Instance.GetCostumeList();
        for (int i = 0; i < costumeList.Count; i++) {
            if (costumeList[i] == null) {
                continue;
            }
            if (AchievementManager.instance.IsRewarded(costumeList[i].achievementID)) {
                itemList.Add(costumeList[i]);
            }
        }

        return itemList;
    }

    /// <summary>
    /// Equip by item id: looks up an owned instance and its costume type and forwards to the
    /// serial-based request. It does nothing when the item is not owned or is not a costume.
    /// </summary>
    public void RequestItemEquip(int itemId, PurchaseCallback equipSuccess = null) {
        InventoryItem myItem = MaldivesInventory.Find(itemId) as InventoryItem;
        if (myItem == null)
            return;

        CostumeItemData cosItem = GameItemTable.Instance.GetItemData(itemId) as CostumeItemData;
        if (cosItem == null)
            return;

        RequestItemEquip(myItem.sn, (short)cosItem.costumeType, equipSuccess);
    }

    /// <summary>
    /// CheckBuyItem also records the price and reconfirm action for a currency exchange before the
    /// ShopService purchase is sent.
    /// </summary>
    public void RequestBuyCostumeItem(int productID, PurchaseCallback purchase = null, UIPopupActivity.OnClickAction reconfirm = null) {
        if (!CheckBuyItem(productID, true, reconfirm))
            return;
        
        SendBuyItem(productID, purchase);
    }
    #endregion

    #region 장비 슬롯 창

    /// <summary>
    /// Glove in a slot, resolved by serial; null for an empty slot index or a serial no longer
    /// owned.
    /// </summary>
    public GearItem GetGearItemFromSlotIdx(byte slotIdx) {
        GearSlotItem findSlot = GetGearSlot(slotIdx);

        if (findSlot == null) {
            return null;
        }

        return GetGearItemFromSn(findSlot.GloveSn);

    }

    /// <summary>
    /// Null when the slot index has no entry.
    /// </summary>
    public GearSlotItem GetGearSlot(byte slotIndex) {
        GearSlotItem slot = null;
        _myGearSlotItems.TryGetValue(slotIndex, out slot);
        return slot;
    }

    /// <summary>
    /// First slot holding the serial, in dictionary order; null when no slot holds it.
    /// </summary>
    public GearSlotItem GetGearSlotItemFromSn(long sn) {
        if (_myGearSlotItems == null || _myGearSlotItems.Count == 0) {
            return null;
        }

        var slotEnumerator = _myGearSlotItems.GetEnumerator();
        while (slotEnumerator.MoveNext()) {
            if (slotEnumerator.Current.Value.GloveSn == sn) {
                return slotEnumerator.Current.Value;
            }
        }

        return null;
    }
    #endregion

    #region 글러브 장비 창

    /// <summary>
    /// Owned Armour-type gear found in slot indices 0 through 7 inclusive, in index order.
    /// </summary>
    public List<GearItem> GetArmor() {
        List<GearItem> armors = new List<GearItem>();

        byte armorSlotIndex = 7;

        for (byte i = 0; i <= armorSlotIndex; ++i) {
            GearItem item = GetGearItemFromSlotIdx(i);
            if (item == null)
                continue;

            GearItemData data = item.GetItemData<GearItemData>();
            if (data != null) {
                if (data.gearItemType == GearItemType.Armour) {
                    armors.Add(item);
                }
            }
        }

        return armors;
    }

    /// <summary>
    /// Cost of all gloves in slots 2 to 4, with no slot excluded.
    /// </summary>
    public int GetGloveCost() {
        return GetGloveCost(null);
    }

    /// <summary>
    /// Sums the Rarity of the gloves in slots 2, 3 and 4, optionally skipping one slot. Rarities 3,
    /// 2 and 1 give 6, or 4 with slot 3 excluded.
    /// </summary>
    public int GetGloveCost(byte? excludeSlotIndex) {
        int cost = 0;
        for (byte i = 2; i <= 4; ++i) {
            // 해당 아이템 장착할 Slot이면 건너뜀
            if (excludeSlotIndex != null && i == excludeSlotIndex) {
                continue;
            }

            GearItem item = GetGearItemFromSlotIdx(i);
            if (item == null)
                continue;

            cost += item.Rarity;
        }

        return cost;
    }

    /// <summary>
    /// The player's cost limit, kept by PCDataManager.
    /// </summary>
    public int GetGloveCostMax() {
        return MonoSingleton<PCDataManager>.instance.GloveCost;
    }

    public static readonly int defaultSubGloveSlotCount = 2;

    public delegate void OnGearOptionChange(MaldivesResult result, GearItem before, GearItem after);

    /// <summary>
    /// Rerolls a glove's options, paid with cash when cash is true; onlyValue picks which of the
    /// two reroll kinds is logged. On success the action is logged with the glove's item id, the
    /// cache is refreshed and the current panel is told. The caller gets the request result, the
    /// glove before and the result.
    /// </summary>
    public void RequestGearOptionChange(GearItem before, bool cash, bool onlyValue, OnGearOptionChange result) {
        GameItemService.ChangeGearOption(before.sn, cash, onlyValue, (requestResult, resultGear) => {
            if (requestResult.isSuccess) {
                LogBase.ActionName name = onlyValue ? LogBase.ActionName.GLOVE_OPTION_VALUE : LogBase.ActionName.GLOVE_OPTION_BEFORE;
                string value = before.id.ToString();

                LogManager.instance.UserAction(name, value);

                // Refreshes the main-glove reference and, when the glove is slotted, recomputes
                // stats.
                this.RefreshGearItem(resultGear);
                MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnRefreshGearItem", resultGear);
            }

            if (result != null) {
                result(requestResult, before, resultGear);
            }
        });
    }

    /// <summary>
    /// Fills option UI containers for a glove. Container i shows the glove's option at index i+1,
    /// since index 0 is the main option. The number of visible containers is capped by the count of
    /// option groups in the table data, or left unlimited when there is none.
    /// </summary>
    public void SetSubGearOption(GearItem glove, GearItemData gearData, UIGearOptionContainer[] containers) {
        int maxOption = int.MaxValue;
        if (gearData != null && gearData.OptionGroupIDs != null) {
            maxOption = gearData.OptionGroupIDs.Count;
        }

        List<GearOption> options = glove != null ? glove.Options : null;
        // Used below only to decide whether an option-less first container shows the lock icon.
        int limitcount = CommonLogicFunc.GetCurrentLimitBreakCount(glove);

        int optionIndex = 1; // option[0] : main Option
        // With 3 option groups and options [main, A], container 0 shows A, containers 1 and 2 show
        // the max upgrade level, and containers from 3 up are hidden.
        for (int i = 0; i < containers.Length; ++i) {
            GearOption option = null;
            if (i >= maxOption) {
                // 최대 옵션 갯수 설정에 따른 잉여 옵션 UI 감추기
                containers[i].gameObject.SetActive(false);
            } else if (options != null && optionIndex < options.Count) {
                // 글러브에 설정된 옵션들 출력
                option = options[optionIndex];
                // The value shown comes from the glove's current level index for that option.
                int optionLevelIndex = glove.GetOptionLevelIndex(option);
                int optionValue = option.GetValueFromLevelIndex(optionLevelIndex);

                containers[i].Set(option, optionValue);

            } else if (i == 0) {
                // 글러브에 설정된 옵션이 없으므로 랜덤옵션 최초값을 출력
                option = GearOptionTable.FindOption(gearData, GearOptionGroupType.Random);

                if (option != null) {
                    containers[i].Set(option);
                }
                else if (limitcount == 0) {
                    // 최초옵션이 없는 데이터라면 사용 불가 아이콘을 표시해 준다. 
                    containers[i].SetLockInvalid();
                }
            } else {
                // Later containers with no option fall back to the glove's current maximum upgrade
                // level.
                containers[i].Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove));
            }

            // Advances every iteration, so it always equals i + 1, even for hidden containers.
            optionIndex++;
        }
    }

    /// <summary>
    /// Text for a stat gain, from the difference of the two converted values; empty when the gain
    /// is zero or negative.
    /// </summary>
    public string GetGloveUpgradeValue(StatType statType, int value, int prev) {
        int gab = GearOptionTable.GetIntervalStatValue(statType, value) - GearOptionTable.GetIntervalStatValue(statType, prev);
        string str = string.Empty;
        if (gab > 0) {
            str = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesUpgradeSuccessGuide_MainOption_AddValue", gab);
        }
        return str;
    }

    /// <summary>
    /// Glove star sprite chosen by rarity: rarity 3 gives "TCH_CommonGUI_ico_GlovesStar_3".
    /// </summary>
    public void SetRarityImage(UISprite sprite, GearItemData gearData) {
        UpdateRarityImage(sprite, gearData, "TCH_CommonGUI_ico_GlovesStar_{0}");
    }

    /// <summary>
    /// Sets a rarity sprite from a format string with the rarity as {0}. It hides the sprite for
    /// missing data or a negative rarity and resets its aspect after changing it.
    /// </summary>
    public void UpdateRarityImage(UISprite sprite, GearItemData gearData, string stringId) {
        if (sprite == null) {
            return;
        }

        if (gearData == null || gearData.rarity < 0) {
            sprite.cachedGameObject.SetActive(false);
            return;
        }

        string spriteName = string.Format(stringId, gearData.rarity);

        sprite.cachedGameObject.SetActive(true);
        sprite.spriteName = spriteName;
        sprite.ResetAspectRatio();
    }

    #region Costume Option

    /// <summary>
    /// Converts a stat level to its displayed value through CommonLogicFunc.
    /// </summary>
    public static int GetIntervalStatValue(StatType statType, int value) {
        return (int)CommonLogicFunc.GetStatLevelToValue(statType, value, 1);
    }

    /// <summary>
    /// Display text for one option value. Stat and StatDown parse optionParam as a StatType number
    /// and convert the level to a value. Boost types show value / 10000 * 100 floored, so 2500
    /// gives "+25%". Other types use a table format; with no format, the signed value alone is
    /// returned.
    /// </summary>
    public static string GetCostumeOptionValue(GearOptionType optionType, string optionParam, int value) {
        string format = string.Empty;
        switch (optionType) {
            case GearOptionType.Stat:
                StatType statType = (StatType)int.Parse(optionParam);
                value = GetIntervalStatValue(statType, value);
                format = StringTableExtension.GetGloveStatTypeValue(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, statType.ToString());
                break;
            case GearOptionType.StatDown:
                StatType statDownType = (StatType)int.Parse(optionParam);
                value = GetIntervalStatValue(statDownType, value);
                format = StringTableExtension.GetGloveStatDownTypeValue(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, statDownType.ToString());
                break;
            case GearOptionType.SpeedDown:
                // This text has no placeholder left, so the final Format returns it unchanged and
                // the value shows as a percentage.
                format = string.Format("+{0}%", value.ToString());
                break;
            case GearOptionType.ExpBoost:
            case GearOptionType.GoldBoost:
                float percent = Mathf.Floor(value / 10000f * 100f);
                format = string.Format("+{0}%", percent.ToString());
                break;
            default:
                format = StringTableExtension.GetGloveStatTypeValue(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, optionType.ToString());
                break;
        }

        // Positive values get a "+", and n0 adds group separators, so 1500 becomes "+1,500" under
        // the current culture.
        string valueText = string.Format("{0}{1}", value > 0 ? "+" : string.Empty, value.ToString("n0"));
        if (!string.IsNullOrEmpty(format)) {
            return string.Format(format, valueText);
        }

        return valueText;
    }

    /// <summary>
    /// Option label. Stat names come from the stat table, and the boost and resist types join their
    /// label to the match type parsed from optionParam. Other types use their label key, or an
    /// empty string when there is none.
    /// </summary>
    public static string GetCostumeOptionName(GearOptionType optionType, string optionParam) {
        switch (optionType) {
            case GearOptionType.Stat:
                return StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, (StatType)int.Parse(optionParam));
            case GearOptionType.SpeedDown:
            case GearOptionType.ExpBoost:
            case GearOptionType.GoldBoost:
            case GearOptionType.GroggyResist:
                string matchName = StringTableExtension.GetMatchTypeString((MatchType)int.Parse(optionParam));
                string optionKey = GetCostumeOptionString(optionType);
                return string.Format("{0} {1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(optionKey), matchName);
            default:
                string key = GetCostumeOptionString(optionType);
                if (!string.IsNullOrEmpty(key)) {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(key);
                }
                return string.Empty;
        }
    }

    /// <summary>
    /// Gain between two option values, formatted only when positive. SpeedDown and GroggyResist use
    /// the raw difference. The boosts use the percentage difference, so 3000 against 2500 gives 5.
    /// Every other type treats TypeParam as a StatType.
    /// </summary>
    public static string GetCostumeOptionUpValue(CostumeSetOptionData option, int value, int prev) {
        int gab = 0;
        switch (option.TypeID) {
            case GearOptionType.SpeedDown:
            case GearOptionType.GroggyResist:
                gab = value - prev;
                break;
            case GearOptionType.ExpBoost:
            case GearOptionType.GoldBoost:
                gab = (int)Mathf.Floor((value - prev) / 10000f * 100f);
                break;
            default:
                gab = GetIntervalStatValue((StatType)option.TypeParam, value) - GetIntervalStatValue((StatType)option.TypeParam, prev);
                break;
        }

        string str = string.Empty;
        if (gab > 0) {
            str = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesUpgradeSuccessGuide_MainOption_AddValue", gab);
        }
        return str;
    }

    /// <summary>
    /// String-table keys for option labels; an empty string tells callers there is no label.
    /// </summary>
    public static string GetCostumeOptionString(GearOptionType type) {
        switch (type) {
            case GearOptionType.SpeedDown:
                return "Common_CostumeOptionName_SpeedDown";
            case GearOptionType.GoldBoost:
                return "Common_CostumeOptionName_GoldBoost";
            case GearOptionType.ExpBoost:
                return "Common_CostumeOptionName_ExpBoost";
            case GearOptionType.GroggyResist:
                return "Common_CostumeOptionName_GroggyResist";
            default:
                return string.Empty;
        }
    }

    #endregion

    #region 장갑 비교, 변경

    /// <summary>
    /// One option's signed change when switching gloves, keyed by option type and parameter.
    /// </summary>
    public class GloveCompareResult {
        public GearOptionType type;
        public string paramType;
        public int value;

        public GloveCompareResult(GearOptionType _type, string _paramType, int _value) {
            type = _type;
            paramType = _paramType;
            value = _value;
        }
    }

    /// <summary>
    /// Builds option deltas for a glove swap, main options excluded. Each equipped option is
    /// entered as a negative value, then each target option is added to the entry with the same
    /// type and parameter, or appended. With 40 equipped and 55 target for the same option the
    /// delta is +15. An option only the target has shows positive, one only the equipped glove has
    /// shows negative.
    /// </summary>
    private void GetCompareGearItem(GearItem equipedGlove, GearItem targetGlove, GearOptionGroupType type, ref List<GloveCompareResult> compareResult) {
        int level = 0;

        // 장착되어 있는 글러브의 옵션을 역으로 추가(감해줌)
        if (equipedGlove != null) {
            for (int i = 0; i < equipedGlove.Options.Count; ++i) {
                GearOption option = equipedGlove.Options[i];

                if (option == null || option.GroupType == GearOptionGroupType.Main) {
                    continue;
                }

                // Values are read at each glove's own level index, so the comparison reflects
                // upgrades.
                level = equipedGlove.GetOptionLevelIndex(option);
                compareResult.Add(new GloveCompareResult(option.Type, option.Param, -option.GetValueFromLevelIndex(level)));
            }
        }

        for (int i = 0; i < targetGlove.Options.Count; ++i) {
            GearOption gloveOption = targetGlove.Options[i];

            if (gloveOption == null || gloveOption.GroupType == GearOptionGroupType.Main) {
                continue;
            }

            // Matches on type and parameter text; the target value is added to the first matching
            // entry.
            int findIndex = compareResult.FindIndex(x => (x.type == gloveOption.Type && x.paramType.Equals(gloveOption.Param)));
            
            if (findIndex != -1) {
                level = targetGlove.GetOptionLevelIndex(gloveOption);
                compareResult[findIndex].value += gloveOption.GetValueFromLevelIndex(level);
            }
            else {
                level = targetGlove.GetOptionLevelIndex(gloveOption);
                compareResult.Add(new GloveCompareResult(gloveOption.Type, gloveOption.Param, gloveOption.GetValueFromLevelIndex(level)));
            }
        }
    }

    /// <summary>
    /// Compares a candidate with whatever sits in the given slot. An empty slot yields only the
    /// candidate's positive values.
    /// </summary>
    public List<GloveCompareResult> CompareGearItem(GearItem targetGlove, byte slotIndex) {
        if (targetGlove == null || slotIndex < 0)
            return null;

        GearOptionGroupType type = slotIndex == GloveMainSlotIndex ? GearOptionGroupType.Main : GearOptionGroupType.Sub;
        List<GloveCompareResult> compareResults = new List<GloveCompareResult>();

        GearItem equipedGlove = GetGearItemFromSlotIdx(slotIndex);
        GetCompareGearItem(equipedGlove, targetGlove, type, ref compareResults);

        return compareResults;
    }

    public List<GloveCompareResult> GetGearItemOptions(byte slotIndex) {
        return new List<GloveCompareResult>();
    }

    /// <summary>
    /// Compares two given gloves; null if either is missing.
    /// </summary>
    public List<GloveCompareResult> CompareGearItem(GearItem equipedGlove, GearItem targetGlove) {
        if (equipedGlove == null || targetGlove == null)
            return null;

        List<GloveCompareResult> compareResults = new List<GloveCompareResult>();

        if (IsMainGlove(equipedGlove)) {
            GetCompareGearItem(equipedGlove, targetGlove, GearOptionGroupType.Main, ref compareResults);
        }
        else {
            GetCompareGearItem(equipedGlove, targetGlove, GearOptionGroupType.Sub, ref compareResults);
        }

        return compareResults;
    }

    #endregion

    #region 장갑 코스트 체크

    /// <summary>
    /// Checks the slot cost limit for equipping a glove. Gloves in slots 2 to 4 other than the
    /// target slot are summed, and the new glove's table rarity is added. With a limit of 8 and
    /// rarities 3, 2 and 1, a rarity 4 glove into slot 3 gives 4 + 4 = 8 and passes; rarity 5 gives
    /// 9 and shows the cost-over popup.
    /// </summary>
    public bool CheckGloveCost(long itemSN, byte slotIndex) {
        bool isCanEquip = true;
        int curCost = 0;
        // Excluding the target slot means the glove being replaced does not count against the
        // limit.
        int usedCost = GetGloveCost(slotIndex);
        int maxCost = GetGloveCostMax();

        GearItemData gloveItem = GetGearItemDataFromSn(itemSN);
        if (gloveItem == null)
            return false;

        curCost = usedCost + gloveItem.rarity;
        isCanEquip = (curCost <= maxCost);
        if (isCanEquip == false) {
            UIPopupUtil.ShowCostOverPopup(false, curCost);
        }

        return isCanEquip;
    }

    /// <summary>
    /// Checks that the player can pay for combining two owned gloves and records the price so a
    /// currency exchange can cover a shortfall.
    /// </summary>
    public bool CheckGearExchange(long itemSn, long materialItemSn) {
        GearItem item = GetGearItemFromSn(itemSn);
        GearItem matItem = GetGearItemFromSn(materialItemSn);

        if (item == null || matItem == null)
            return false;

        int price = CommonLogicFunc.CalcGearCombinePrice(item, matItem);
        // Stored before the money check, so the exchange flow has the price even when the check
        // fails.
        MonoSingleton<GameItemManager>.instance.exchangeItemBuyCost = price;

        if (UIPopupShortcut.CheckMoney(price, false) == false) {
            return false;
        }

        return true;

    }

    /// <summary>
    /// False for an empty or null list; every glove must pass the single check.
    /// </summary>
    public bool CheckGloveSell(List<long> gloveSnList) {
        if (gloveSnList == null || gloveSnList.Count <= 0)
            return false;

        for (int i = 0; i < gloveSnList.Count; i++) {
            if (CheckGloveSell(gloveSnList[i]) == false) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A glove may be sold only when it is not the main glove, sits in no slot, is owned and is not
    /// the basic glove.
    /// </summary>
    public bool CheckGloveSell(long gloveSn) {
        // 판매하고자 하는 장갑이 착용중인 장갑인지 확인
        if (gloveSn == _myEquipGloveItem.sn) {
            return false;
        }

        // 판매하고자 하는 장갑이 장갑슬롯에 착용중인 장갑인지 확인
        var equipSlotList = _myGearSlotItems.GetEnumerator();
        // Every slot is checked, armour slots included.
        while (equipSlotList.MoveNext()) {
            if (gloveSn == equipSlotList.Current.Value.GloveSn) {
                return false;
            }
        }

        // Unowned serials cannot be sold.
        GearItem gear = GetGearItemFromSn(gloveSn);
        if (gear == null)
            return false;

        // 판매하고자 하는 정 장갑인지 확인
        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BASIC_GLOVE_ID] == gear.id) {
            return false;
        }

        return true;
    }
    #endregion

    #region 장갑 판매시 필요한 파라메터

    /// <summary>
    /// Receives the counts of Exclusive and Omega gloves among those selected.
    /// </summary>
    public delegate void OnCheckGearPremiumCount(int exclusiveCount, int omegaCount);

    /// <summary>
    /// Counts premium gloves in a selection; unowned serials count as Normal. The callback always
    /// runs, with (0, 0) for an empty list.
    /// </summary>
    public void CheckGearPremiumCount(List<long> gloveSnList, OnCheckGearPremiumCount result) {
        if (gloveSnList == null || gloveSnList.Count <= 0) {
            if (result != null)
                result(0, 0);

            return;
        }
        int exclusiveCount = 0;
        int omegaCount = 0;
        for (int i = 0; i < gloveSnList.Count; i++) {
            switch (GetPremiumGearType(gloveSnList[i])) {
                case PremiumGearType.Exclusive:
                    exclusiveCount++;
                    break;
                case PremiumGearType.Omega:
                    omegaCount++;
                    break;
            }
        }

        if (result != null)
            result(exclusiveCount, omegaCount);
    }

    /// <summary>
    /// Premium type from the glove's table data; Normal when the glove is not owned or has no gear
    /// data.
    /// </summary>
    private PremiumGearType GetPremiumGearType(long gloveSn) {
        GearItem gear = GetGearItemFromSn(gloveSn);
        if (gear == null)
            return PremiumGearType.Normal;

        GearItemData data = gear.itemData as GearItemData;
        if (data == null) {
            return PremiumGearType.Normal;
        } else
            return data.premiumGear;
    }
    #endregion

    /// <summary>
    /// Pre-checks an upgrade. It fails for a null material list, an unowned target, a target
    /// flagged as not upgradable, or one already at or above its current max level. It also fails
    /// when any material is flagged unusable, which shows a popup. An empty material list passes.
    /// </summary>
    public bool CheckGloveLevelUp(long itemSn, List<long> materialItemSn) {
        if (materialItemSn == null)
            return false;

        GearItem gear = GetGearItemFromSn(itemSn);
        List<GearItem> matGearList = GetGloveListFromSn(materialItemSn);
        if (gear == null || matGearList == null)
            return false;

        GearItemData gearData = GameItemTable.Instance.GetItemData(gear.id) as GearItemData;
        // The mask test passes only when every bit of the Receiver flag is set in disableUpgrade.
        if ((gearData.disableUpgrade & (int)GearDisableFlag.Receiver) == (int)GearDisableFlag.Receiver) {
            // 강화기능이 없음
            return false;
        }

        // The cap comes from CommonLogicFunc and can depend on the glove's state, so it is not a
        // fixed table value.
        if (gear.level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(gear)) {
            return false;
        }

        // Materials are checked in order and the first flagged one stops the check with a popup.
        for (int i = 0; i < matGearList.Count; i++) {
            GearItemData itemData = GameItemTable.Instance.GetGear(matGearList[i].id);
            if ((itemData.disableMaterial & (int)GearDisableFlag.Material) == (int)GearDisableFlag.Material) {    // 강화기능이 없는 재료 장갑
                UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ProhibitedGlovesGuide_Title"),
                                       BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ProhibitedGlovesGuide_Des"), true,
                                       () =>
                                       {
                                       });
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Slot index of the main glove, used by CompareGearItem to pick the option group.
    /// </summary>
    public static int GloveMainSlotIndex = 2;

    /// <summary>
    /// Serials of owned gear of one type that may be offered for sale. Hidden gloves marked
    /// NotMaterial, gear in any slot and the basic glove are left out.
    /// </summary>
    public List<long> GetGearsForSell(GearItemType type) {
        List<long> gears = new List<long>();

        List<GameItem> gearInvenItems = MaldivesInventory.GetItems(GameItemCategory.Gear);
        int def_glove = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BASIC_GLOVE_ID];
        foreach (var item in gearInvenItems) {
            GearItem gearInventoryItem = item as GearItem;
            if (gearInventoryItem == null) {
                continue;
            }
            // Table data is read without a null check, so every owned gear must have GearItemData.
            if (gearInventoryItem.NotMaterial) {
                //히든장갑은 리스트에 들지 못함
                continue;
            }
            GearItemData gearItemData = item.GetItemData<GearItemData>();
            if (gearItemData.gearItemType != type) {
                continue;
            }
            if (IsEquipGear(item.sn)) {
                continue;
            }

            if (item.id == def_glove) {
                continue;
            }

            gears.Add(item.sn);
        }

        return gears;
    }

    /// <summary>
    /// Last face dependency worked out by ApplyFaceItemDependency: the face and the hair, mustache
    /// and accessory chosen for it.
    /// </summary>
    private FaceDependencyData _DeterMineFaceDependency = new FaceDependencyData();
    /// <summary>
    /// Per-face choices saved on the server; GetFaceDependencyInfo finds one by face item ID.
    /// </summary>
    public List<FaceDependencyData> FaceDependencyInfoFromServer = new List<FaceDependencyData>();   // db에서 부여받은 파츠 의존성

    public FaceDependencyData determineFaceDependencyInfo {
        get {
            return _DeterMineFaceDependency;
        }
        set {
            _DeterMineFaceDependency = value;
        }
    }

    /// <summary>
    /// Costume data for the resolved accessory, hair and mustache, in that order; ids without
    /// costume data are skipped.
    /// </summary>
    public List<CostumeItemData> GetDetermineFaceData() {
        List<CostumeItemData> returnCostdumeItemDatas = new List<CostumeItemData>();

        CostumeItemData eyebrowItemData = GameItemTable.Instance.GetItemData(determineFaceDependencyInfo.defaultAccID) as CostumeItemData;
        if (eyebrowItemData != null)
            returnCostdumeItemDatas.Add(eyebrowItemData);

        eyebrowItemData = GameItemTable.Instance.GetItemData(determineFaceDependencyInfo.defaultHairID) as CostumeItemData;
        if (eyebrowItemData != null)
            returnCostdumeItemDatas.Add(eyebrowItemData);

        eyebrowItemData = GameItemTable.Instance.GetItemData(determineFaceDependencyInfo.defaultMustacheID) as CostumeItemData;
        if (eyebrowItemData != null)
            returnCostdumeItemDatas.Add(eyebrowItemData);

        return returnCostdumeItemDatas;
    }

    /// <summary>
    /// The saved choice for a face, or null when the list is null or has no entry for it.
    /// </summary>
    public FaceDependencyData GetFaceDependencyInfo(int faceID) {
        if (FaceDependencyInfoFromServer == null)
            return null;
        return FaceDependencyInfoFromServer.Find(o => o.faceItemID == faceID);
    }

    /// <summary>
    /// Same three items as GetDetermineFaceData, but only when the given costume is the face last
    /// resolved; otherwise null.
    /// </summary>
    public List<CostumeItemData> GetDetermineFaceDepncyItems(CostumeItemData currnetCostumeData) {
        if (determineFaceDependencyInfo.faceItemID == currnetCostumeData.itemID) {
            List<CostumeItemData> originCostumeList = new List<CostumeItemData>();

            CostumeItemData eyebrowItemData = GameItemTable.Instance.GetItemData(determineFaceDependencyInfo.defaultAccID) as CostumeItemData;
            if (eyebrowItemData != null)
                originCostumeList.Add(eyebrowItemData);

            eyebrowItemData = GameItemTable.Instance.GetItemData(determineFaceDependencyInfo.defaultHairID) as CostumeItemData;
            if (eyebrowItemData != null)
                originCostumeList.Add(eyebrowItemData);

            eyebrowItemData = GameItemTable.Instance.GetItemData(determineFaceDependencyInfo.defaultMustacheID) as CostumeItemData;
            if (eyebrowItemData != null)
                originCostumeList.Add(eyebrowItemData);

            return originCostumeList;
        }

        return null;
    }

    bool ApplySubFaceItem(CostumeItemData currnetCostumeData) {
        if (determineFaceDependencyInfo.faceItemID == currnetCostumeData.itemID) {
            List<KeyValuePair<InventoryItem, int>> itemArray = new List<KeyValuePair<InventoryItem, int>>();
            foreach (var item in MonoSingleton<GameItemManager>.instance.equipCostumeList) {
                CostumeItemData costumeItem = GameItemTable.Instance.GetItemData(item.id) as CostumeItemData;
                if (isDependencyItemType(costumeItem.costumeType)) {
                    int? id = determineFaceDependencyInfo[costumeItem.costumeType];
                    if (id != null) {
                        itemArray.Add(new KeyValuePair<InventoryItem, int>(item, id.Value));
                    }
                }
            }

            foreach (var item in itemArray) {
                InventoryItem realItem = MaldivesInventory.Find(item.Value) as InventoryItem;

                if (realItem != null) {
                    MonoSingleton<GameItemManager>.instance.equipCostumeList.Remove(item.Key);
                    MonoSingleton<GameItemManager>.instance.equipCostumeList.Add(realItem);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Follows costume, then costume product, then shop entry, returning null when any link is
    /// missing.
    /// </summary>
    public static ShopData GetPurchaseData(CostumeItemData costume) {
        if (costume != null) {
            CostumeProductData costumeProduct = BaseTable<int, CostumeProductData, CostumeProductContainer, CostumeProductTable>.Instance.Get(costume.itemID);
            if (costumeProduct != null) {
                return BaseTable<int, ShopData, ShopContainer, ShopTable>.Instance.Get(costumeProduct.productId);
            }
        }
        return null;
    }

    /// <summary>
    /// Re-fetches purchased costumes only while flagged; the flag clears on success only, and the
    /// returned list is not stored here.
    /// </summary>
    public void RequestRefreshCostume() {
        if (needRefreshCostume == false)
            return;

        GameItemService.RequestPurchasedCostume(CostumeType.Unknown, (result, purchasedList) => {
            if (result.isSuccess) {
                needRefreshCostume = false;
            }
        });
    }

    #region Sort

    /// <summary>
    /// Comparison for List.Sort: higher rarity first, then higher level, then higher item id, then
    /// lower serial as a stable tiebreak. Two rarity 4 gloves at levels 5 and 7 put the level 7
    /// glove first. It returns 0 when either has no table data.
    /// </summary>
    static public int Sort(GearItem a, GearItem b) {
        GearItemData gearA = GameItemTable.Instance.GetItemData(a.id) as GearItemData;
        GearItemData gearB = GameItemTable.Instance.GetItemData(b.id) as GearItemData;

        if (gearA == null || gearB == null)
            return 0;

        // 장갑등급
        if (gearA.rarity != gearB.rarity) {
            // The arguments are swapped in CompareTo to get descending order.
            return gearB.rarity.CompareTo(gearA.rarity);
        }

        // 강화레벨
        if (a.level != b.level) {
            return b.level.CompareTo(a.level);
        }

        // 장갑ID
        if (a.id != b.id) {
            return b.id.CompareTo(a.id);
        }

        // 장갑 고유 일련번호 - 랜덤 요소 제거
        return a.sn.CompareTo(b.sn);
    }

    /// <summary>
    /// Same order as Sort, for lists typed as GameItem. Rarity comes from table data, and the level
    /// comparison needs both items to be GearItem.
    /// </summary>
    static public int SortGlove(GameItem a, GameItem b) {
        GearItem gearA = a as GearItem;
        GearItem gearB = b as GearItem;
        // 다 GameItem 형식으로 들어옴으로 진화, 조합 시 주의해야 함
        GearItemData gearDataA = GameItemTable.Instance.GetItemData(a.id) as GearItemData;
        GearItemData gearDataB = GameItemTable.Instance.GetItemData(b.id) as GearItemData;

        if (gearDataA == null || gearDataB == null)
            return 0;

        // 장갑등급
        if (gearDataA.rarity != gearDataB.rarity) {
            return gearDataB.rarity.CompareTo(gearDataA.rarity);
        }

        // 강화레벨
        if (gearA.level != gearB.level) {
            return gearB.level.CompareTo(gearA.level);
        }

        // 장갑ID
        if (a.id != b.id) {
            return b.id.CompareTo(a.id);
        }

        // 장갑 고유 일련번호 - 랜덤 요소 제거
        return a.sn.CompareTo(b.sn);
    }
    #endregion

    /// <summary>
    /// True when the glove's level has reached the current upgrade cap; false for null.
    /// </summary>
    static public bool IsMaxLevel(GearItem glove) {
        if (glove == null)
            return false;

        int maxLevel = CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove);
        return (glove.level >= maxLevel);
    }
    #endregion

}
