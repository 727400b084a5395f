/*
 * Static helpers that build popup requests for guest, shop, inventory, error and notice flows, and
 * gate purchases on money and gear inventory space. Most methods fill an Intent with string-table
 * text and callbacks under keys the target popup reads. They then pass it to UIPopupUtil or queue
 * a PopupTask on SerialTaskManager. The Check methods return true when the action may go ahead and
 * otherwise show their own popup or toast, so callers just stop on false; CheckBuyItemForGuestUser
 * is the exception, where true means blocked. Inventory expansion runs through CheckGearInventory,
 * CheckMoney and OnPurchaseInventory. Server failures flow through CreateServerRequestFailed into
 * ShowErrorCode, which can itself route back to the inventory check.
 */
using System;
using System.Collections.Generic;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Common;
using Marlboro.GameAuth;
using Marlboro.Xml;
using Marlboro.UserData;
using Marlboro.GameCustomData;
using MaldivesUnity;
using MaldivesUnity.Util;
using UnityEngine;

/// <summary>
/// Holds no state of its own; every member is static and reads player, inventory and table data
/// from singletons at call time, so each result reflects the moment of the call.
/// </summary>
public class UIPopupShortcut
{
    // NOTE. 전체 게임 중에서 팝업 적용 위치가 변경될 때는 반드시 참고되어야 변경사항을 반영할 수 있음

    // 게스트 게임 재화 뽑기, 인앱 구매시 체크
    // true 반환하면 구매 액션을 중단해야 함(구매 금지상태라는 뜻)
    public static bool CheckBuyItemForGuestUser(UIPopupActivity.OnClickAction _onClose = null)
    {
        bool isGuest = PCDataManager.instance.guestLogin;
        bool onTutorial = TutorialManager.Use && TutorialManager.Current != null;

        // A guest is blocked only outside the tutorial: while TutorialManager.Use is true and a
        // Current tutorial is running, the method returns false and a guest mid-tutorial may still
        // buy.
        if (isGuest && !onTutorial) {
            string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Title");
            string contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Desc");
            OnGuestConnectPopup(title, contents, _onClose);

            // Returning true right after asking for the popup lets the caller abort; _onClose is
            // reached only through the popup's cancel button.
            return true;
        }

        return false;
    }

    public static void CheckBuyInAppItemForGuest(UIPopupActivity.OnClickAction action)
    {
        // Reads the guest flag from GameService, not from PCDataManager.guestLogin as
        // CheckBuyItemForGuestUser does.
        bool isGuest = GameService.isGuest;

        if (isGuest) {
            string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Title");
            string contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Desc");
            // For a guest, the caller's action becomes the popup's confirm callback, so the
            // purchase goes on only after the guest acknowledges the notice; non-guests get the
            // action invoked at once, and a null action does nothing.
            UIPopupUtil.ShowCommonPopup(title, contents, false, action);
        } else {
            if(action != null) {
                action.Invoke();
            }
        }
    }

    // 튜토리얼 종료시 체크
    public static void CheckTutorialForGuestUser()
    {
        if (PCDataManager.instance.guestLogin) {
            string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_TutorialComplete_KakaoLogIn_Title");
            string contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_TutorialComplete_KakaoLogIn_Desc");
            // No close callback is passed, so dismissing this popup runs nothing.
            OnGuestConnectPopup(title, contents);
        }
    }

    /// <summary>
    /// Builds a YES_NO illustrated popup. The yes button is labelled from the log-in string and
    /// runs OnRequestLogout; the no button uses the close string and runs the caller's _onClose,
    /// which may be null.
    /// </summary>
    private static void OnGuestConnectPopup(string title, string contents, UIPopupActivity.OnClickAction _onClose = null)
    {
        Intent it = new Intent();
        it.AddIntentData<string>("TITLE", title);
        it.AddIntentData<string>("CONTENTS", contents);
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", () => OnRequestLogout());
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", _onClose);
        it.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.YES_NO);
        it.AddIntentData<string>("ON_YES_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Button_LogIn"));
        it.AddIntentData<string>("YES_COLORID", "Common_Popup_Button_Yes_Color");
        it.AddIntentData<string>("ON_NO_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Button_Close"));
        it.AddIntentData<string>("NO_COLORID", "Common_Popup_Button_No_Color");
        it.AddIntentData<string>("COACH_MESH_ILLUST", "Textures/Coach_illust/CoachMesh_illust_Coach099");
        UIPopupUtil.ShowPopup("CommonlllustPopup", it);
    }

    public static void ShowConvertChannellingPopup()
    {
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_KakaoLogIn_Title");
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_KakaoLogIn_Desc");
        // Confirm runs OnRequestLogout, the same action as the yes button in OnGuestConnectPopup.
        UIPopupUtil.ShowCommonPopup(title, desc, true, () => OnRequestLogout());
    }

    private static void OnRequestLogout()
    {
    }

    public static void ShowInventoryPurchasePopup(string title, string desc, long price, Action onPurchaseSuccess)
    {
        // The cost button does not buy directly: it first hands price to
        // ResourceShortage.CheckHardCurrency, and only that check's callback closes this popup and
        // starts the purchase.
        UIPopupActivity.OnClickAction clickAction = delegate () {
            ResourceShortage.CheckHardCurrency(price, delegate () {
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
                OnPurchaseInventory(onPurchaseSuccess);
            });
        };

        Intent it = new Intent();
        it["TITLE"] = title;
        it["CONTENT"] = desc;
        it["COST_BTN_NAME"] = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenExpend_PurchaseGuide_Button_SlotOpen");
        // The price is formatted with n0, which adds group separators and no decimals, e.g. 12000
        // becomes 12,000 under a culture that groups with commas.
        it["COST_VALUE"] = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_CashCost_Color", price.ToString("n0"));
        it["COST_TYPE"] = "C";
        it["COST_BTN_CLICK"] = clickAction;
        // Closing is done explicitly inside the success callback above, next to this CLOSE_ON_OK
        // flag set false.
        it["CLOSE_ON_OK"] = false;

        // Queued on SerialTaskManager with an ImmediateTrigger at default priority instead of
        // being shown through UIPopupUtil, so it takes its turn in the serial task queue.
        PopupTask task = new PopupTask(new ImmediateTrigger(), SerialTaskPriority.Default, new PopupInfo("CommonCostPopup", it));
        MonoSingleton<SerialTaskManager>.instance.AddSerialTask(task);
    }

    private static void OnPurchaseInventory(Action onPurchaseSuccess)
    {
        // The cost row is looked up from the current InventoryMaxCount before the request is sent,
        // so the completion message reports the DeltaCount of the tier computed at request time.
        InventoryCostItem costItem = BaseTable<byte, InventoryCostItem, InventoryCostContainer, InventoryCostTable>.Instance.GetNextItem(PCDataManager.instance.InventoryMaxCount);
        // The request is told whether the current game mode is ShowGloveShop.
        bool openShop = MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ShowGloveShop;
        GameItemService.RequestPurchaseInventory(openShop, (result) => {
            // On success, the caller's callback runs before the completion popup appears; on
            // failure, the result goes to CreateServerRequestFailed for the shared error handling.
            if (result.isSuccess) {
                if (onPurchaseSuccess != null) {
                    onPurchaseSuccess();
                }
                string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenExpend_Complete_Title");
                string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesInvenExpend_Complete_Desc", costItem.DeltaCount);
                UIPopupUtil.ShowCommonPopup(title, desc);
            } else {
                CreateServerRequestFailed(result);
            }
        });
    }

    /// <summary>
    /// Picks a localized message by tag. It builds a key such as Server_ErrorCode_1234 from the
    /// code. If that key exists, its text is formatted with detailMessage; otherwise the tag's
    /// generic key is formatted with the numeric code. Tags outside the three cases leave desc
    /// empty, and the popup still appears with only the title.
    /// </summary>
    public static void ShowErrorCode(MaldivesResult.ErrorTag errorTag, int errorCode, string detailMessage = "", UIPopupActivity.OnClickAction onAction = null)
    {
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Error_Title");
        string desc = string.Empty;
        switch(errorTag) {
        case MaldivesResult.ErrorTag.KAKAO:
            string key = string.Format("Kakao_StatusCode_{0}", errorCode);
            if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(key)) {
                desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(key, detailMessage);
            } else {
                key = "Kakao_StatusCode_Error";
                desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(key, errorCode);
            }
            break;
        case MaldivesResult.ErrorTag.CLIENT:
            key = string.Format("Client_ErrorCode_{0}", errorCode);
            if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(key)) {
                desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(key, detailMessage);
            } else {
                key = "Client_ErrorCode_Common";
                desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(key, errorCode);
            }
            break;
        case MaldivesResult.ErrorTag.SERVER:
            // Server code 30001 skips the message popup and runs CheckGearInventory(0), which
            // shows the inventory-full or expansion popup when no slot is free; onAction is not
            // invoked on this path.
            if (errorCode == 30001) {
                CheckGearInventory(0);
                return;
            }
            key = string.Format("Server_ErrorCode_{0}", errorCode);
            if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(key)) {
                desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(key, detailMessage);
            } else {
                key = "Server_ErrorCode_Common";
                desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(key, errorCode);
            }
            break;
        }

        // onAction becomes the confirm callback and may be null.
        UIPopupUtil.ShowCommonPopup(title, desc, true, onAction);
    }

    public static void CreateServerRequestFailed(MaldivesResult result, UIPopupActivity.OnClickAction onAction = null)
    {
        // A season-week mismatch is handed to DivisionLeagueManager, and no error popup is shown.
        if (result.errorCode == (int)ServerExceptionCode.SEASON_WEEK_IS_NOT_EQUAL) {
            MonoSingleton<DivisionLeagueManager>.instance.ShowWeekChangePopup();
        } else {
            // 에러코드 37이면 강제적으로 로그아웃시킨다
            if (result.errorCode == (int)Marlboro.ExceptionCode.ExceptionCodes.CLEINT_ERROR_GUID_NOT_EXIST) {
                // With a login platform set, the logout action replaces whatever action the caller
                // passed, not only a null one.
                if (GameService.loginPlatform != PlatformType.NONE) {
                    onAction = () => { GameService.Logout(); };
                }
            }

            // Restart is used for a FATAL level only when no action is set yet, so the logout
            // choice above wins over restart, and a caller's own action wins over both unless the
            // GUID case replaced it.
            if (result.errorLevel == MaldivesResult.ErrorLevel.FATAL) {
                if (onAction == null) {
                    onAction = MaldivesUnityController.Instance.Restart;
                }
            }

            ShowErrorCode(result.errorTag, result.errorCode, result.detailMessage, onAction);
        }
    }

    /// <summary>
    /// tab defaults to 0 and reaches ChampionLeaguePopup under TAB.
    /// </summary>
    public static void ShowRankInfoPopup(int tab = 0)
    {
        Intent it = new Intent();
        it["TAB"] = tab;

        UIPopupUtil.ShowPopup("ChampionLeaguePopup", it);
    }

    /// <summary>
    /// A single OK-button popup whose button runs onOK, shown with a close button as well.
    /// </summary>
    public static void ShowRewardBoxSlotFull(UIPopupActivity.OnClickAction onOK)
    {
        Intent it = new Intent();
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onOK);
        it.AddIntentData<string>("TITLE", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_BoxSlotFullGuide_Title"));
        it.AddIntentData<string>("CONTENTS", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_BoxSlotFullGuide_Desc"));
        it.AddIntentData<string>("ON_OK_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_BoxSlotFullGuide_Button"));
        it.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.OK);
        it.AddIntentData<bool>("SHOW_CLOSE_BUTTON", true);

        UIPopupUtil.ShowPopup("RewardMessegePopup", it);
    }

    public static void ShowRemindEquipSkill(int presetIdx, int slotIdx, UIPopupActivity.OnClickAction onOK, UIPopupActivity.OnClickAction onDismissMode)
    {
        string titleStringId = "Popup_SkillSlotEmptyGuide_Title";
        // The stance slot gets its own description, and every other slot index shares the general
        // one. The popup is YES_NO with no close button: yes runs onOK and no runs onDismissMode.
        string contentStringId = SkillManager.StanceSlotIdx == slotIdx ? "Popup_SkillSlotEmptyGuide_Desc_StanceSkill" : "Popup_SkillSlotEmptyGuide_Desc";
        Intent it = new Intent();
        it.AddIntentData<string>("TITLE", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(titleStringId));
        it.AddIntentData<string>("CONTENTS", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(contentStringId));
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onOK);
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", onDismissMode);
        it.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.YES_NO);
        it.AddIntentData<string>("ON_YES_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillSlotEmptyGuide_Button_SkillEquip"));
        it.AddIntentData<string>("ON_NO_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillSlotEmptyGuide_Button_Exit"));
        it.AddIntentData<string>("YES_COLORID", "Common_Popup_Button_Yes_Color");
        it.AddIntentData<string>("NO_COLORID", "Common_Popup_Button_No_Color");
        it.AddIntentData<bool>("HIDE_CLOSE_BUTTON", true);
        UIPopupUtil.ShowCommonPopup(it);
    }

    /// <summary>
    /// Same layout and callbacks as ShowRemindEquipSkill, but always uses the general description
    /// text.
    /// </summary>
    public static void ShowRemindEquipClanSkill(UIPopupActivity.OnClickAction onOK, UIPopupActivity.OnClickAction onDismissMode)
    {
        Intent it = new Intent();
        it.AddIntentData<string>("TITLE", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillSlotEmptyGuide_Title"));
        it.AddIntentData<string>("CONTENTS", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillSlotEmptyGuide_Desc"));
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onOK);
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", onDismissMode);
        it.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.YES_NO);
        it.AddIntentData<string>("ON_YES_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillSlotEmptyGuide_Button_SkillEquip"));
        it.AddIntentData<string>("ON_NO_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillSlotEmptyGuide_Button_Exit"));
        it.AddIntentData<string>("YES_COLORID", "Common_Popup_Button_Yes_Color");
        it.AddIntentData<string>("NO_COLORID", "Common_Popup_Button_No_Color");
        it.AddIntentData<bool>("HIDE_CLOSE_BUTTON", true);
        UIPopupUtil.ShowCommonPopup(it);
    }

    public static void ShowRotationItem(UIShopProductBase.ProductInfo productInfo, UIShopProductRotation.RotationProductInfo rotationProductInfo, 
                                        UIPopupActivity.OnClickAction OnPopupBuyButton, UIPopupActivity.OnClickAction OnPopupBundleBuyButton)
    {
        Intent it = new Intent();
        it.AddIntentData<UIPopupActivity.OnClickAction>("BUY_BUTTON", OnPopupBuyButton);
        it.AddIntentData<UIPopupActivity.OnClickAction>("BUNDLE_BUY_BUTTON", OnPopupBundleBuyButton);
        it.AddIntentData<string>("TEXTURE_NAME", rotationProductInfo.productImage);
        it.AddIntentData<string>("ITEM_TYPE_NAME", rotationProductInfo.productTypeName);
        it.AddIntentData<Rarity>("ITEM_GRADE", rotationProductInfo.productGrade);
        it.AddIntentData<string>("PRODUCT_NAME", rotationProductInfo.productItemName);
        it.AddIntentData<string>("OPTION_NAME", rotationProductInfo.productOptionName);
        it.AddIntentData<string>("OPTION_VALUE", rotationProductInfo.productOptionValue);
        it.AddIntentData<MainOptionType>("OPTION_TYPE", rotationProductInfo.gloveType);
        // The purchase limit is shown as bought/max, e.g. 3/10.
        it.AddIntentData<string>("PURCHASING_LIMIT", string.Format("{0}/{1}", rotationProductInfo.productBuyCount, rotationProductInfo.productBuyCountMax));

        // The single price asks GetRotationPrice for one unit, starting from the current bought
        // count.
        int onePcsPrice = CommonLogicFunc.GetRotationPrice(productInfo.price, rotationProductInfo.productBuyCount, 1);

        it.AddIntentData<string>("ONE_PCS_PRICE", onePcsPrice.ToString());

        // The remaining count is clamped at zero: max 10 with 3 bought gives 7, while 12 bought
        // against max 10 gives 0 rather than -2. The bundle price then asks GetRotationPrice for
        // that many units from the same starting count.
        int buyCount = Mathf.Max(0, rotationProductInfo.productBuyCountMax - rotationProductInfo.productBuyCount);

        int tenPcsPrice = CommonLogicFunc.GetRotationPrice(productInfo.price, rotationProductInfo.productBuyCount, buyCount);

        // REMAIN_VALUE and TEN_PCS_STRING both carry the remaining count, not a fixed ten.
        it.AddIntentData<int>("REMAIN_VALUE", buyCount);
        it.AddIntentData<string>("TEN_PCS_PRICE", tenPcsPrice.ToString());
        it.AddIntentData<string>("TEN_PCS_STRING", buyCount.ToString());

        UIPopupUtil.ShowPopup("RotationPopup", it, true);
    }

    /// <summary>
    /// Overload without an ad button; it forwards null as OnOpenAd.
    /// </summary>
    public static void ShowRewardBoxPopup(string title, bool isOpenNow, int immediatlyPrice, Marlboro.Box.BoxData boxData, UIPopupActivity.OnClickAction OnOpenButton, UIPopupActivity.OnClickAction OnOpenNowButton, int slotid = -1)
    {
        ShowRewardBoxPopup(title, isOpenNow, immediatlyPrice, boxData, OnOpenButton, OnOpenNowButton, null, slotid);
    }

    public static void ShowRewardBoxPopup(string title, bool isOpenNow, int immediatlyPrice, Marlboro.Box.BoxData boxData, UIPopupActivity.OnClickAction OnOpenButton, UIPopupActivity.OnClickAction OnOpenNowButton, UIPopupActivity.OnClickAction OnOpenAd, int slotid = -1)
    {
        Intent it = new Intent();
        it.AddIntentData<UIPopupActivity.OnClickAction>("CLICK_OPEN_BUTTON", OnOpenButton);
        it.AddIntentData<UIPopupActivity.OnClickAction>("CLICK_OPEN_NOW_BUTTON", OnOpenNowButton);
        it.AddIntentData<UIPopupActivity.OnClickAction>("CLICK_OPEN_AD_BUTTON", OnOpenAd);
        it.AddIntentData<int>("OPEN_NOW_VALUE", immediatlyPrice);
        it.AddIntentData<bool>("OPEN_NOW", isOpenNow);
        it.AddIntentData<string>("TITLE", title);

        // Box data and image are added only when boxData is set, and SLOT_ID only when a slot was
        // also given (not -1), so a null box drops the slot id too.
        if (boxData != null) {
            it.AddIntentData<Marlboro.Box.BoxData>("BOX_DATA", boxData);
            it.AddIntentData<string>("BOX_IMG", boxData.BoxImage);

            if(slotid != -1) {
                it.AddIntentData<int>("SLOT_ID", slotid);
            }
        }

        UIPopupUtil.ShowPopup("RewardPopup", it);
    }

    /// <summary>
    /// A plain information popup with no callback.
    /// </summary>
    public static void OnFullStamina()
    {
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Unserviceabillity_Title");
        string contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Unserviceabillity_ConditionDes");
        
        UIPopupUtil.ShowCommonPopup(title, contents);
    }

    public static void OnOutOfStamina()
    {
        // An energy drink the player holds is offered and used; without one, the game shop's drink
        // (ENERGY_DRINK_PRODUCT_ID) is offered for its price, bought and used at once.
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfStamina_Title");
        foreach (GameItem item in MaldivesInventory.GetItems(GameItemCategory.CONSUME))
        {
            ConsumeItemData consume = ConsumeItemTable.Instance.Get(item.id);
            if (consume != null && consume.consumeType == ConsumeType.Stamina && MaldivesInventory.GetItemCount(item) > 0)
            {
                long sn = item.sn;
                UIPopupUtil.ShowCommonPopup(title, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfStamina_UseDrink"),
                    () => GameItemService.RequestConsumeGameItem(sn, 1, OnStaminaItemUsed), () => { });
                return;
            }
        }

        GameCustomData productId = GameCustomTable.Instance.FindOne("ENERGY_DRINK_PRODUCT_ID");
        Marlboro.Stat.GameShopProduct product = (productId != null) ? MaldivesGameShop.Instance.FindProduct(productId.GetInt()) : null;
        if (product == null)
        {
            ToastNotEnoughResource();
            return;
        }
        UIPopupUtil.ShowCommonPopup(title, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_OutOfStamina_BuyDrink", product.PriceAmount),
            () => GameItemService.RequestUseItemByCash(product.ProductID, 1, OnStaminaItemUsed), () => { });
    }

    private static void OnStaminaItemUsed(MaldivesResult result, InventoryItem item)
    {
        if (!result.isSuccess)
        {
            CreateServerRequestFailed(result);
        }
    }

    public static void CanNotStartRankerMatchPopup(int exceptionCode)
    {
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RankerMatchLocked_Title");
        string contents = string.Empty;
        // The int is cast to the exception-code enum, and codes not listed fall through the switch
        // and show nothing. The cage case differs from the rest: it uses its own title and an
        // image popup with a texture instead of the common text popup.
        switch ((Marlboro.ExceptionCode.ExceptionCodes)exceptionCode) {
        case Marlboro.ExceptionCode.ExceptionCodes.CLIENT_ERROR_RANKER_GACHA_NOT_LOGIN:
            contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RankerMatchLocked_LoginMember_Desc");
            UIPopupUtil.ShowCommonPopup(title, contents);
            break;
        case Marlboro.ExceptionCode.ExceptionCodes.CLIENT_ERROR_RANKER_GACHA_PROTECTED:
            contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RankerMatchLocked_NowProtected_Desc");
            UIPopupUtil.ShowCommonPopup(title, contents);
            break;
        case Marlboro.ExceptionCode.ExceptionCodes.CLIENT_ERROR_RANKER_GACHA_NO_CHANCE:
            contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RankerMatchLocked_NoChance_Desc");
            UIPopupUtil.ShowCommonPopup(title, contents);
            break;
        case Marlboro.ExceptionCode.ExceptionCodes.CLIENT_ERROR_RANKER_GACHA_NOT_ENOUGH_LEADER_SCORE:
            contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RankerMatchLocked_TargetNotEnoughLeaderScore_Desc");
            UIPopupUtil.ShowCommonPopup(title, contents);
            break;
        case Marlboro.ExceptionCode.ExceptionCodes.CLIENT_ERROR_RANKER_GACHA_ALREADY_FIGHT:
            contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RankerMatch_AlreadyFight_Desc");
            UIPopupUtil.ShowCommonPopup(title, contents);
            break;
        case Marlboro.ExceptionCode.ExceptionCodes.CLIENT_ERROR_RANKER_GACHA_NO_CHANCE_CAGE:
            title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SuperShielderGuide_Title");
            contents = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SuperShielderGuide_Desc");
            UIPopupUtil.ShowImagePopup(title, contents, ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Battleshield");
            break;
        }
    }

    private static void OnClickWantStamina()
    {
        // Sets the shared UIInAppPanel.selectIAPGoodsType, then opens the in-app purchase panel
        // with the same stamina type id.
        UIInAppPanel.selectIAPGoodsType = eIAPGoodsType.STAMINA;
        UIPanelManager.ShowInAppPurchase((int)eIAPGoodsType.STAMINA);
    }

    public static void TryAchievementToastPopup()
    {
        // 기존 이벤트 토스트 팝업 사용안함
    }

    #region 절약모드, 게스트 모드
    public static void OnBuyFriendGacha(UIPopupActivity.OnClickAction onClose = null)
    {
        // The daily limit uses >=, so with a limit of 3, a count of 3 already shows the limit
        // popup and opens nothing.
        if(PCDataManager.instance.FriendPointGachCount >= BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendPointGachaAvailableCount()) {
            // 하루 구매제한 초과
            string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_FriendPointProductLimitGuide_Title");
            string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_FriendPointProductLimitGuide_Desc");
            UIPopupUtil.ShowCommonPopup(title, desc);
        } else {
            // Asks for room for one more gear item; when there is none, CheckGearInventory has
            // already queued its own popup, so this only returns.
            if(!CheckGearInventory(1)) {
                return;
            }

            int gachaIdx = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendPointGachaId();
            // A gacha id missing from GachaItemTable returns silently with no popup.
            if (!MonoSingleton<GameItemManager>.instance.GachaItemTable.ContainsKey(gachaIdx)) {
                return;
            }

            var items = MonoSingleton<GameItemManager>.instance.GachaItemTable[gachaIdx];

            Intent it = new Intent();
            it.AddIntentData<List<Marlboro.Gacha.GachaItemSaleInfo>>("Items", items);
            it.AddIntentData<int>("gachaIdx", gachaIdx);
            // ON_CANCEL is added only when a close callback was given.
            if (onClose != null) {
                it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", onClose);
            }
            UIPopupUtil.ShowPopup("UIRoulettePopup", it);
        }
    }

    public static void ShowShortagePopup(Action onCancel = null, Action onCloseGoldBarShop = null)
    {
        Intent it = new Intent();
        it.AddIntentData<string>("Title", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_StarWant_Title"));
        it.AddIntentData<string>("Desc", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_StarWant_Des"));
        // OnCancel is added only when given.
        if (onCancel != null) {
            it.AddIntentData<Action>("OnCancel", onCancel);
        }
        // One Intent serves both popups. The Callback closes CommonRequireResourcePopup, adds
        // OnCloseGoldBarShop to the same intent if given, and shows GoldBarShopPopup with it, so
        // the second popup also receives Title, Desc, OnCancel and Callback.
        it.AddIntentData<Action>("Callback", delegate () {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();

            if (onCloseGoldBarShop != null) {
                it.AddIntentData<Action>("OnCloseGoldBarShop", onCloseGoldBarShop);
            }

            UIPopupUtil.ShowPopup("GoldBarShopPopup", it);
        });

        UIPopupUtil.ShowPopup("CommonRequireResourcePopup", it);
    }

    public static void ShowExchangePopup(UIPopupActivity.OnClickAction OnCancel = null)
    {
        // Shows the not-enough-resources toast instead of an exchange popup.
        ToastNotEnoughResource();
    }

    public static void ShowNotEnoughResource(bool isCash, System.Action callback = null)
    {
        string title, desc;
        // isCash chooses between the cash and gold string pairs.
        if (isCash) {
            title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_StarWant_Title");
            desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_StarWant_Des");
        } else {
            title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GoldWant_Title");
            desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GoldWant_CashSpend_DesforShop");
        }

        // The lambda's null check lets callback be null; when set, it runs on confirm.
        UIPopupUtil.ShowCommonPopup(title, desc, true, () => {
            if (callback != null) {
                callback();
            }
        });
    }

    public static void ShowNotEnoughSCoin()
    {
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SuperRichLackSuperRichCoin_Title");
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SuperRichLackSuperRichCoin_Desc");

        UIPopupUtil.ShowCommonPopup(title, desc);
    }

    public static void ShowBuyCostumeSet(Marlboro.CostumeSet.CostumeSetData costumeData, byte costumeLevel, UIPopupActivity.OnClickAction onCallBack)
    {
        // Null costume data returns with no popup.
        if (costumeData == null) {
            return;
        }

        string costumeName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(costumeData.CostumeSetNameStringID);
        // The description is formatted with the level first, then the localized set name.
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_Costume_Upgrade_Desc_UpgradeNowGuide", costumeLevel, costumeName);

        // The upgrade price depends on the set's rarity and the given level.
        int price = CommonLogicFunc.GetCostumeSetUpgradePrice(costumeData.CostumeSetRairity, costumeLevel);

        Intent it = new Intent();
        it["TITLE"] = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Costume_UnUpgrade_Title");
        it["COST_VALUE"] = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SubGlovesEquip_GoldCost_Color", price.ToString("n0"));
        it["CONTENT"] = desc;
        it["COST_TYPE"] = "C";
        it["POPUP_TYPE"] = CommonPopupType.YES_NO;
        it["COST_BTN_CLICK"] = onCallBack;

        UIPopupUtil.ShowPopup("CommonCostPopup", it);
    }

    public static bool CheckMoney(long price, bool isCash, bool exchangePopup = true, bool skipPopup = false)
    {
        // Returns true when the balance covers price; e.g. 800 available against a price of 800
        // passes.
        long available = MarlboroExtension.GetMoney(isCash);

        if (available >= price) {
            return true;
        } else {
            // On a shortage, CASH or GOLD is always recorded in UIInAppPanel.selectIAPGoodsType,
            // even when skipPopup then returns before any feedback.
            UIInAppPanel.selectIAPGoodsType = isCash ? eIAPGoodsType.CASH : eIAPGoodsType.GOLD;
            if (skipPopup) { return false; }

            // Cash shortages show ShowShortagePopup; gold shortages show the toast only if
            // exchangePopup is true, and otherwise return false silently.
            if (isCash) {
                ShowShortagePopup();                
            } else {
                if (exchangePopup) {
                    ShowExchangePopup(null);
                }
            }

            return false;
        }
    }

    public static bool CheckMoney(long price, string priceType)
    {
        // PCDataManager.CanPurchase decides, with 0 as its third argument.
        if (PCDataManager.instance.CanPurchase(priceType, price, 0)) {
            return true;
        }

        // On failure, B opens the battle-item in-app panel only once InAppMode is unlocked. G and
        // C set the selected goods type and show the shortage popup. Any other price type returns
        // false with no feedback.
        switch (priceType) {
        case "B":
            if (Champion.Game.ContentsUnlock.IsUnlock("InAppMode")) {
                UIPanelManager.ShowInAppPurchase((int)eIAPGoodsType.BATTLE_ITEM);
            }
            break;
        case "G":
        case "C":
            UIInAppPanel.selectIAPGoodsType = priceType.Equals("C") ? eIAPGoodsType.CASH : eIAPGoodsType.GOLD;
            ShowShortagePopup();
            break;
        }

        return false;
    }

    public static bool CheckSCoin(long price)
    {
        // Reads the B balance, the same price type the string CheckMoney sends to the battle-item
        // panel, and shows the coin shortage popup when price exceeds it.
        long available = MarlboroExtension.GetMoney("B", 0);

        if (available >= price) {
            return true;
        } else {
            ShowNotEnoughSCoin();
            return false;
        }
    }

    /// <summary>
    /// added is the number of items about to arrive. Room exists only when used &lt; max and used +
    /// added &lt;= max: with max 100, used 99 and added 1 it passes, but used 100 with added 0
    /// fails, so added 0 asks for at least one free slot.
    /// </summary>
    public static bool CheckGearInventory(int added = 0, bool skipPopup = false, Action onHCShort = null)
    {
        int max = PCDataManager.instance.InventoryMaxCount;
        int used = MaldivesInventory.GetItemCount(Marlboro.GameItem.GameItemCategory.GEAR);

        // Every failing case returns false after queuing a popup, even if the player then buys an
        // expansion, so the caller must run its action again afterwards.
        if (used < max && used <= max - added) {
            return true;
        } else {
            InventoryCostItem nextItem = BaseTable<byte, InventoryCostItem, InventoryCostContainer, InventoryCostTable>.Instance.GetNextItem(PCDataManager.instance.InventoryMaxCount);
            // deltaSize is how many slots are missing, e.g. used 99, added 3 and max 100 give 2,
            // while used 100 with added 0 gives 0.
            int deltaSize = used + added - max;

            // No next cost tier means the inventory cannot grow further, so only an OK notice with
            // no callbacks is queued.
            if(nextItem == null) {
                Intent it = new Intent();
                it.AddIntentData<string>("TITLE", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenFull_Title"));
                it.AddIntentData<string>("CONTENTS", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesInvenFull_Desc", deltaSize));
                it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", null);
                it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", null);
                it.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.OK);
                it.AddIntentData<string>("YES_COLORID", "Common_Popup_Button_Yes_Color");
                it.AddIntentData<string>("NO_COLORID", "Common_Popup_Button_No_Color");
                it.AddIntentData<string>("ON_YES_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Confirmation"));

                PopupTask task = new PopupTask(new ImmediateTrigger(), SerialTaskPriority.Default, new PopupInfo("CommonPopup", it));
                MonoSingleton<SerialTaskManager>.instance.AddSerialTask(task);
            } else {
                // Otherwise an expansion offer is queued, priced at the next tier's Price in price
                // type C.
                string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenFull_Title");
                string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesInvenFull_ExpandNowDesc", deltaSize);

                Intent it = new Intent();
                it.AddIntentData<string>("Title", title);
                it.AddIntentData<string>("Desc", desc);
                it.AddIntentData<string>("BtnLabel", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenExpend_Button_ExpandInventory"));
                it.AddIntentData<string>("PriceType", "C");
                it.AddIntentData<string>("Price", nextItem.Price.ToString());
                it.AddIntentData<Action>("Callback", delegate () {
                    // 구매 확인 과정을 제외하고 바로 팝업창으로 이동
                    bool gemCheck = CheckMoney(nextItem.Price, true, false, skipPopup);

                    // exchangePopup is false and skipPopup is forwarded, so the cash check may
                    // stay silent and leave the shortage to onHCShort. On success, the offer popup
                    // closes and OnPurchaseInventory runs without a success callback.
                    if (gemCheck) {
                        MonoSingleton<UIPopupManager>.instance.ClosePopup();
                        OnPurchaseInventory(null);
                    } else {
                        if (onHCShort != null) {
                            onHCShort.Invoke();
                        }
                    }
                });

                PopupTask task = new PopupTask(new ImmediateTrigger(), SerialTaskPriority.Default, new PopupInfo("CommonRequireResourcePopup", it));
                MonoSingleton<SerialTaskManager>.instance.AddSerialTask(task);
            }

            return false;
        }
    }
    #endregion

    private static void OnShowInAppPopup(int inappID)
    {
        // Both in-app helpers do nothing when the UIPopupManager singleton is not available.
        if (MonoSingleton<UIPopupManager>.available) {
            UIPopupUtil.ShowInAppPopup(inappID, null, null, true);
        }
    }

    private static void OnShowInAppPurchase(int inappID)
    {
        if (MonoSingleton<UIPopupManager>.available) {
            UIPanelManager.ShowInAppPurchase(inappID);
        }
    }

    #region 플랫폼 연동 프로그래스바
    public static void ShowGameCenterProgress()
    {
        // The three progress helpers differ only in which string pair they load before calling
        // ShowProgressPopup.
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GameCenter_Progress_Title");
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GameCenter_Progress_Desc");
        UIPopupUtil.ShowProgressPopup(title, desc);
    }

    public static void ShowGooglePlusProgress()
    {
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GooglePlus_Progress_Title");
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GooglePlus_Progress_Desc");
        UIPopupUtil.ShowProgressPopup(title, desc);
    }

    public static void ShowFacebookProgress()
    {
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Facebook_Progress_Title");
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Facebook_Progress_Desc");
        UIPopupUtil.ShowProgressPopup(title, desc);
    }
    #endregion

    private static void ToastNotEnoughResource()
    {
        // Shared by OnOutOfStamina and ShowExchangePopup, and so reached from the gold branch of
        // CheckMoney.
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_NotEnoughResources");
        Champion.UI.Toast toast = Champion.UI.Toast.Create(desc);
        toast.Show();
    }

    public static void ShowGearDetailPopup(GearItem gearItem, Champion.UI.Gear.UIGearDetailPopup.FlowType flowType = Champion.UI.Gear.UIGearDetailPopup.FlowType.Invalid)
    {
        // Two overloads feed the same GearDetailPopup: this one passes the item object under ITEM,
        // and the other passes only its id under ITEM_ID. FlowType defaults to Invalid in both.
        Intent it = new Intent();
        it.AddIntentData<GearItem>("ITEM", gearItem);
        it.AddIntentData<Champion.UI.Gear.UIGearDetailPopup.FlowType>("FLOW_TYPE", flowType);

        UIPopupUtil.ShowPopup("GearDetailPopup", it);   // Gear상세정보 약식 팝업
    }

    public static void ShowGearDetailPopup(int gearId, Champion.UI.Gear.UIGearDetailPopup.FlowType flowType = Champion.UI.Gear.UIGearDetailPopup.FlowType.Invalid)
    {        
        Intent it = new Intent();
        it.AddIntentData<int>("ITEM_ID", gearId);
        it.AddIntentData<Champion.UI.Gear.UIGearDetailPopup.FlowType>("FLOW_TYPE", flowType);

        UIPopupUtil.ShowPopup("GearDetailPopup", it);   // Gear상세정보 약식 팝업
    }

    public static void ShowOddsPopup(string stringId)
    {
        Intent it = new Intent();
        it.AddIntentData<string>("TITLE_STRING", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RewardBoxOdds_Title"));
        it.AddIntentData<string>("BTN_STRING", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Confirmation"));
        it.AddIntentData<string>("CONTENT_STRING", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(stringId));
        // ON_CANCEL is false here, unlike ShowInfoCRM, which sets it true on the same OddsPopup.
        it.AddIntentData<bool>("ON_CANCEL", false);

        UIPopupUtil.ShowPopup("OddsPopup", it);
    }

    public static void ShowInfoCRM(string titleStringID, string contentStringID, string btnString, System.Action onOK)
    {
        Intent it = new Intent();
        // Title and content are string ids looked up in the table, but btnString is shown exactly
        // as given.
        it.AddIntentData<string>("TITLE_STRING", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(titleStringID));
        it.AddIntentData<string>("BTN_STRING", btnString);
        it.AddIntentData<string>("CONTENT_STRING", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(contentStringID));
        it.AddIntentData<System.Action>("ON_OK", onOK);
        it.AddIntentData<bool>("ON_CANCEL", true);   // 배경 눌러도 닫히게 하는 옵션

        UIPopupUtil.ShowPopup("OddsPopup", it);
    }

    // 겁색뽑기처럼 큰 규모의 뽑기를 시도하기전에 무료입장권을 안썼는지 체크 했을때 띄우는 팝업
    public static void ShowPremiumGearCheckPopup(UIPremiumGearCheckPopup.GearCheckType type, int exclusiveCount, int omegaCount, UIPopupActivity.OnClickAction onOk)
    {
        // When the stored IgnorePremiumGearCheckPopup flag is true, onOk runs at once and no popup
        // is shown; the flag reads as false when it is absent.
        if (CommonUtil.GetBool("IgnorePremiumGearCheckPopup", false)) {
            if (onOk != null) {
                onOk();
            }
            return;
        }

        Intent it = new Intent();
        it["GEAR_CHECK_TYPE"] = type;
        it["EXCLUSIVE_COUNT"] = exclusiveCount;
        it["OMEGA_COUNT"] = omegaCount;
        it["ON_OK"] = onOk;

        UIPopupUtil.ShowPopup("PremiumGearCheckPopup", it);
    }
}
