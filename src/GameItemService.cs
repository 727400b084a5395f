/*
 * Wraps each item-related server call in a static method. Each method builds a LitJson request,
 * sends it with SendPacket under a route string and handles the reply in a lambda. On success the
 * lambda reads named fields of the ack, pushes them into shared client state (the player profile
 * in PCDataManager, the local inventory singleton, play logs, GameItemManager flags and
 * achievement hooks) and then passes the parsed objects to the caller's delegate. On failure the
 * parsed values stay null or false, and most methods still call the delegate so the caller can
 * react. The class keeps no state of its own, so its methods can be called in any order.
 */
using System.Collections.Generic;
using MaldivesUnity;
using Firebase.Analytics;
using Marlboro;
using Marlboro.Experience;
using Marlboro.Clan;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Marlboro.Stat;
using Marlboro.UserData;
using MaldivesUnity.LitJson;
using UnityEngine;

public class GameItemService
{
    /// <summary>
    /// Each callback delegate receives the server result first. The other arguments are what the
    /// matching request parsed from the ack, and they are left null when the request failed.
    /// </summary>
    public delegate void OnLoadGloves(MaldivesResult result, List<GearItem> gloveList);

    public delegate void OnGetPurchasedGloves(MaldivesResult result, List<int> gloveIds);

    public delegate void OnEquipGearSlot(MaldivesResult result, GearSlotItem chagedSlot);

    public delegate void OnReleaseGloveSlot(MaldivesResult result, GearSlotItem changedSlot);

    public delegate void OnChangeGearOption(MaldivesResult result, GearItem resultGlove);

    public delegate void OnGlovelevelUp(MaldivesResult result, GearItem resultGlove);

    /// <summary>
    /// resultGlove is always the resultGlove field of combineResult, passed separately for
    /// convenience. Both are null when the combine failed.
    /// </summary>
    public delegate void OnGearExchange(MaldivesResult result, GloveCombineResult combineResult, GearItem resultGlove);

    public delegate void OnGearGradeUp(MaldivesResult result, GearItem resultGlove);

    public delegate void OnGearSell(MaldivesResult result);

    public delegate void OnGearDecomposition(MaldivesResult result);

    public delegate void OnEquipItem(MaldivesResult result, GameItem item);

    public delegate void OnEquipItems(MaldivesResult result);

    public delegate void OnRequestPurchasedCostume(MaldivesResult result, List<InventoryItem> purchased);

    public delegate void OnDownloadGameItemInfo(MaldivesResult result, List<GameItemInfo> infoList);

    public delegate void OnDownloadGameshopProduct(MaldivesResult result, List<GameShopProduct> productList);

    public delegate void OnDownloadUserInventory(MaldivesResult result, List<InventoryItem> inven);

    /// <summary>
    /// blackGold is nullable because it is set only when the ack carries SHARE_CASH_RESULT.
    /// clanExpInfo is likewise null unless CLAN_EXP_INFO is present.
    /// </summary>
    public delegate void OnPurchaseGameshopProduct(MaldivesResult result, InventoryItem inven, long? blackGold, ClanExpChangeInfo clanExpInfo);

    public delegate void OnPurchaseStatReset(MaldivesResult result, StatData stat);

    public delegate void OnConsumeGameItem(MaldivesResult result, InventoryItem inven);

    /// <summary>
    /// useSuccess is false both when the request failed and when the server reported the item as
    /// not used.
    /// </summary>
    public delegate void OnConsumeClanItem(MaldivesResult result, bool useSuccess);

    public delegate void OnGloveDonate(MaldivesResult result, RewardItem rewardInfo, ClanExpChangeInfo expInfo, ClanInfo clanInfo);

    public delegate void OnDeleteExpiredItem(MaldivesResult result);

    /// <summary>
    /// All three lists are null on failure; none of them is written into local state by the sending
    /// method.
    /// </summary>
    public delegate void OnDownloadAllInventory(MaldivesResult result, List<InventoryItem> items, List<GearItem> gloves, List<ExperienceData> purchasedGloves);

    public delegate void OnExchangeGoldByCash(MaldivesResult result);

    public delegate void OnPurchaseGloveSelect(MaldivesResult result, GameItemReward reward);

    // Request
    public static void EquipGearSlot(byte slotIdx, long gloveSn, OnEquipGearSlot result)
    {
        // Sends the slot index and gear serial, then parses only the CHANGED_GEAR_SLOT object.
        // Unlike the release path, this path refreshes neither the profile nor the inventory.
        JsonData request = new JsonData();
        request["SLOT_IDX"] = slotIdx;
        request["GEAR_SN"] = gloveSn;

        MaldivesUnityController.Instance.SendPacket("GameItem/requestUpdateGearSlot", request,
            (MaldivesResult update_result, JsonData req, JsonData ack) =>
            {
                GearSlotItem changedSlot = null;
                if (update_result.isSuccess)
                {
                    // The ack node is re-serialized with ToJson and mapped back with
                    // JsonMapper.ToObject so LitJson fills the typed GearSlotItem. The same round
                    // trip is used for every typed result in this class.
                    changedSlot = JsonMapper.ToObject<GearSlotItem>(ack["CHANGED_GEAR_SLOT"].ToJson());
                }

                // The null check lets callers pass no callback; the request is still sent and the
                // reply still handled.
                if (result != null)
                    result(update_result, changedSlot);
            });
    }

    public static void ReleaseGloveSlot(byte slotIdx, OnReleaseGloveSlot result)
    {
        // Only the slot index is sent, because releasing a slot needs no gear serial.
        JsonData request = new JsonData();
        request["SLOT_IDX"] = slotIdx;

        MaldivesUnityController.Instance.SendPacket("GameItem/requestReleaseGearSlot", request,
            (MaldivesResult release_result, JsonData req, JsonData ack) =>
            {
                GearSlotItem changedSlot = null;
                if (release_result.isSuccess)
                {
                    // The profile is refreshed from the whole ack before the slot is parsed. A
                    // failure in the slot mapping would therefore still leave the profile updated.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
                    changedSlot = JsonMapper.ToObject<GearSlotItem>(ack["CHANGED_GEAR_SLOT"].ToJson());
                }

                if (result != null)
                    result(release_result, changedSlot);
            });
    }

    public static void ChangeGearOption(long gloveSn, bool cash, bool onlyValue, OnChangeGearOption result)
    {
        // cash is sent as PRICE_IS_CASH to pick the currency. onlyValue is passed through
        // unchanged as ONLY_VALUE.
        JsonData request = new JsonData();
        request["CHANGE_GEAR_SN"] = gloveSn;
        request["PRICE_IS_CASH"] = cash;
        request["ONLY_VALUE"] = onlyValue;

        MaldivesUnityController.Instance.SendPacket("GameItem/requestChangeGearOption", request,
            (MaldivesResult change_result, JsonData req, JsonData ack) =>
            {
                GearItem changedGlove = null;
                InventoryItem matInfo = null;
                if (change_result.isSuccess)
                {
                    // On success the ack must hold both CHANGED_GEAR and CONSUME_RESULT. The
                    // changed gear goes into the inventory first, then the consumed material item,
                    // and finally the profile with its currency totals.
                    changedGlove = JsonMapper.ToObject<GearItem>(ack["CHANGED_GEAR"].ToJson());
                    MaldivesInventory.Instance.Refresh(changedGlove);

                    matInfo = JsonMapper.ToObject<InventoryItem>(ack["CONSUME_RESULT"].ToJson());
                    MaldivesInventory.Instance.Refresh(matInfo);

                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
                }

                if (result != null)
                    result(change_result, changedGlove);
            });
    }
    #region Item Color Info
    /// <summary>
    /// Passes the caller's raw listener straight to SendPacket. No local state is updated, so the
    /// listener must apply the ack itself.
    /// </summary>
    public static void RequestItemColorUpdate(long item_sn, short costume_color, MaldivesWWW.ResultListener listener)
    {
        var request = new JsonData();
        request["ITEM_SN"] = item_sn;
        request["COSTUME_COLOR"] = costume_color;
        MaldivesUnityController.Instance.SendPacket("GameItem/requestItemColorUpdate", request, listener);
    }

    #endregion

    /// <summary>
    /// Equips one costume item of the given costume type and parses the RESULT_ITEM from the ack.
    /// </summary>
    public static void RequestItemEquip(long item_sn, short costume_type, OnEquipItem result)
    {
        JsonData request = new JsonData();
        request["ITEM_SN"] = item_sn;
        request["COSTUME_TYPE"] = costume_type;

        MaldivesUnityController.Instance.SendPacket("GameItem/requestItemEquip", request,
            (MaldivesResult update_result, JsonData req, JsonData ack) =>
            {
                // The callback is invoked on success and on failure; a failed request passes a
                // null item.
                GameItem equipItem = null;
                if (update_result.isSuccess)
                {
                    equipItem = JsonMapper.ToObject<GameItem>(ack["RESULT_ITEM"].ToJson());
                }

                if (result != null)
                {
                    result(update_result, equipItem);
                }
            });
    }

    public static void RequestItemEquipAll(List<KeyValuePair<long, short>> requestItems, OnEquipItems resultAction)
    {
        JsonData request = new JsonData();
        // Converts each pair of item serial and short costume code into an EquipmentItemData,
        // casting the short to CostumeType. For example, the pair (1001, 2) becomes an entry with
        // itemsn 1001 and itemType (CostumeType)2.
        List<EquipmentItemData> equipList = new List<EquipmentItemData>();
        foreach (KeyValuePair<long, short> item in requestItems)
        {
            EquipmentItemData equipment = new EquipmentItemData
            {
                itemsn = item.Key,
                itemType = (CostumeType) item.Value
            };
            equipList.Add(equipment);
        }

        // The typed list is serialized to a JSON string and parsed back into a JsonData array so
        // it can be stored under EQUIP_LIST. An empty input list sends an empty array.
        request["EQUIP_LIST"] = JsonMapper.ToObject(JsonMapper.ToJson(equipList));

        MaldivesUnityController.Instance.SendPacket("GameItem/requestItemEquipAll", request,
            (MaldivesResult update_result, JsonData req, JsonData ack) => { resultAction(update_result); });
    }

    public static void GetPurchasedGloves(OnGetPurchasedGloves result)
    {
        MaldivesUnityController.Instance.SendPacket("GameItem/requestPurchasedGears", new JsonData(),
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<int> gloveIdList = null;
                if (download_result.isSuccess)
                {
                    // Each purchased entry is reduced to its ExperienceSubType. For example,
                    // entries with sub types 7 and 12 yield the list [7, 12]. On failure the list
                    // stays null rather than empty.
                    List<ExperienceData> experienceData = ack["PURCHASED_GLOVES"].ParseArray<ExperienceData>();
                    gloveIdList = new List<int>();
                    foreach (var data in experienceData)
                        gloveIdList.Add(data.ExperienceSubType);
                }

                if (result != null)
                    result(download_result, gloveIdList);
            });
    }

    public static void RequestGloves(OnLoadGloves result)
    {
        MaldivesUnityController.Instance.SendPacket("GameItem/requestGears", new JsonData(),
            (MaldivesResult load_result, JsonData req, JsonData ack) =>
            {
                List<GearItem> gloveList = null;
                if (load_result.isSuccess)
                {
                    // MY_GEARS is mapped to a list and each gear is then pushed into the inventory
                    // when it is available.
                    gloveList = JsonMapper.ToObject<List<GearItem>>(ack["MY_GEARS"].ToJson());

                    if (MaldivesInventory.Available && gloveList != null)
                    {
                        for (int num = 0; num < gloveList.Count; ++num)
                        {
                            // The cast to GameItem makes the compiler choose the GameItem-typed
                            // Refresh overload for each gear.
                            MaldivesInventory.Instance.Refresh((GameItem) gloveList[num]);
                        }
                    }
                }

                if (result != null)
                    result(load_result, gloveList);
            });
    }

    public static void RequestGearUpgrade(long targetItemSn, List<long> materialItemSn, string priceType,
        OnGlovelevelUp result)
    {
        JsonData request = new JsonData();
        request["TARGET_ITEM_SN"] = targetItemSn;

        // Material serials are copied into a JsonData explicitly declared as an array. With this,
        // an empty material list is still sent as an empty array and not as an untyped node.
        JsonData tempJsonData = new JsonData();
        tempJsonData.DeclareArray();
        for (int i = 0; i < materialItemSn.Count; i++)
        {
            tempJsonData.Add(materialItemSn[i]);
        }

        request["MATERIAL_ITEM_SN"] = tempJsonData;
        request["PRICE_TYPE"] = priceType;
        // PRICE_IS_CASH is true only when priceType is exactly "C". Any other string, including a
        // lowercase "c", sends false.
        request["PRICE_IS_CASH"] = priceType == "C";

        GearItem targetGear = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(targetItemSn);

        MaldivesUnityController.Instance.SendPacket("GameItem/requestGearLevelup", request,
            (MaldivesResult up_result, JsonData req, JsonData ack) =>
            {
                GearItem resultGlove = null;

                if (up_result.isSuccess)
                {
                    // Refresh order on success: profile, period shop products, play logs, then the
                    // result gear. Here PLAY_LOG_LIST is read without a ContainsKey check, unlike
                    // the combine and grade-up paths.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);

                    ShopService.RefreshPeriodProduct(ack);

                    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());

                    resultGlove = JsonMapper.ToObject<GearItem>(ack["RESULT_GEAR"].ToJson());

                    if (MaldivesInventory.Available)
                    {
                        // Removals use the serials the caller sent, not a list from the ack. The
                        // refreshed target gear then replaces its old entry.
                        for (int i = 0; i < materialItemSn.Count; i++)
                        {
                            MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, materialItemSn[i]);
                        }

                        MaldivesInventory.Instance.Refresh((GameItem) resultGlove);
                    }

                    // Achievement hooks run after the inventory changes so they see the new gear
                    // state.
                    AchievementManager.OnRefreshItem();
                    AchievementManager.OnAlways();
                }

                if (result != null)
                    result(up_result, resultGlove);
            });
    }

    public static void RequestGearExchange(long targetItemSn, long materialItemSn, OnGearExchange result)
    {
        JsonData request = new JsonData();
        request["TARGET_ITEM_SN"] = targetItemSn;
        request["MATERIAL_ITEM_SN"] = materialItemSn;

        MaldivesUnityController.Instance.SendPacket("GameItem/requestGearCombine", request,
            (MaldivesResult combine_result, JsonData req, JsonData ack) =>
            {
                GloveCombineResult combineResult = null;
                if (combine_result.isSuccess)
                {
                    // PLAY_LOG_LIST is optional here and applied only when present.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
                    if (ack.ContainsKey("PLAY_LOG_LIST"))
                        MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());

                    combineResult = JsonMapper.ToObject<GloveCombineResult>(ack["RESULT_DATA"].ToJson());

                    Intent intent = new Intent();

                    if (MaldivesInventory.Available)
                    {
                        // Both input gears are removed and the combined gear is added as a new
                        // entry, because the result may not reuse either serial.
                        MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, targetItemSn);
                        MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, materialItemSn);

                        MaldivesInventory.Instance.Add(combineResult.resultGlove);
                    }

                    // needRefreshGloves is set even when the inventory is unavailable, so the
                    // glove list is reloaded later either way.
                    MonoSingleton<GameItemManager>.instance.needRefreshGloves = true;

                    AchievementManager.OnRefreshItem();
                    AchievementManager.OnAlways();
                }

                if (result != null)
                    result(combine_result, combineResult, combineResult != null ? combineResult.resultGlove : null);
            });
    }

    public static void RequestGearGradeUp(long targetItemSn, OnGearGradeUp callback)
    {
        JsonData request = new JsonData();
        request["GRADEUP_ITEM_SN"] = targetItemSn;

        MaldivesUnityController.Instance.SendPacket("GameItem/requestGearGradeUp", request,
            (MaldivesResult result, JsonData req, JsonData ack) =>
            {
                GearItem resultGlove = null;
                if (result.isSuccess)
                {
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
                    if (ack.ContainsKey("PLAY_LOG_LIST"))
                    {
                        List<PlayLog> playLogList = ack["PLAY_LOG_LIST"].ParseArray<PlayLog>();
                        MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(playLogList);
                    }


                    // RESULT_DATA carries the upgraded gear and the material counts. If it maps to
                    // null, nothing local changes and the callback gets a null gear even though
                    // the result reports success.
                    GearGradeUpResult data = JsonMapper.ToObject<GearGradeUpResult>(ack["RESULT_DATA"].ToJson());

                    if (data != null)
                    {
                        resultGlove = data.resultGear;

                        if (MaldivesInventory.Available)
                        {
                            // The old gear entry is removed and the result added fresh, in case
                            // the grade-up changes the gear's identity.
                            MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, targetItemSn);
                            MaldivesInventory.Instance.Add(data.resultGear);

                            List<GearGradeUpResultMaterial> materialList = data.materialList;

                            if (materialList != null)
                            {
                                foreach (GearGradeUpResultMaterial material in materialList)
                                {
                                    // Material counts are set to the totals the server reports,
                                    // not decremented locally. For example, if the server sends
                                    // count 3 for a material, the inventory shows 3 whatever it
                                    // held before.
                                    MaldivesInventory.Instance.RefreshMaterialCount(material.materialID,
                                        material.materialCount);
                                }
                            }
                        }

                        // Flagging the glove list and firing achievements happen only when
                        // RESULT_DATA parsed, not merely on success.
                        MonoSingleton<GameItemManager>.instance.needRefreshGloves = true;

                        AchievementManager.OnRefreshItem();
                        AchievementManager.OnAlways();
                    }
                }

                if (callback != null)
                    callback(result, resultGlove);
            });
    }

    public static void RequestEquipGloveLog(GearItem before, GearItem after)
    {
        // Fire-and-forget log of a glove swap with no callback. Both before and after must be
        // non-null, and their levels are widened to int for the JSON values.
        JsonData request = new JsonData();

        request["USER_LEVEL"] = MonoSingleton<PCDataManager>.instance.level;
        request["BEFORE_GLOVE_ID"] = before.id;
        request["BEFORE_GLOVE_LEVEL"] = (int) before.level;
        request["AFTER_GLOVE_ID"] = after.id;
        request["AFTER_GLOVE_LEVEL"] = (int) after.level;

        MaldivesUnityController.Instance.SendPacket("Character/RequestLogChangeGlove", request);
    }

    public static void GearSell(List<long> gloveSnList, OnGearSell result)
    {
        JsonData request = new JsonData();
        // Gear serials are collected into a declared JSON array so an empty selection still
        // serializes as an array.
        JsonData temp = new JsonData();
        temp.DeclareArray();

        foreach (long gear_sn in gloveSnList)
        {
            temp.Add(gear_sn);
        }

        request["GEAR_SN_LIST"] = temp;

        MaldivesUnityController.Instance.SendPacket("GameItem/requestGearSell", request,
            (MaldivesResult update_result, JsonData req, JsonData ack) =>
            {
                if (update_result.isSuccess)
                {
                    // The profile is refreshed first so currency from the sale shows before the
                    // sold gears disappear from the inventory.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);

                    if (MaldivesInventory.Available)
                    {
                        // Each sold serial is removed locally, using the caller's list as the
                        // record of what was sold.
                        for (var i = 0; i < gloveSnList.Count; i++)
                            MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, gloveSnList[i]);
                    }
                }

                if (result != null)
                    result(update_result);
            });
    }

    public static void GearDecomposition(List<long> gloveSnList, OnGearDecomposition result)
    {
        JsonData request = new JsonData();
        // Builds the same serial-array request as selling but sends it to the dismantle route.
        JsonData temp = new JsonData();
        temp.DeclareArray();

        foreach (long gear_sn in gloveSnList)
        {
            temp.Add(gear_sn);
        }

        request["GEAR_SN_LIST"] = temp;

        MaldivesUnityController.Instance.SendPacket("GameItem/requestDismantleGear", request,
            (MaldivesResult update_result, JsonData req, JsonData ack) =>
            {
                InventoryItem matInfo = null;
                if (update_result.isSuccess)
                {
                    // The ack's CONSUME_RESULT holds the material item produced by dismantling. It
                    // is refreshed into the inventory before the profile and before the dismantled
                    // gears are removed.
                    matInfo = JsonMapper.ToObject<InventoryItem>(ack["CONSUME_RESULT"].ToJson());
                    MaldivesInventory.Instance.Refresh(matInfo);

                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);

                    if (MaldivesInventory.Available)
                    {
                        for (var i = 0; i < gloveSnList.Count; i++)
                            MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, gloveSnList[i]);
                    }
                }

                if (result != null)
                    result(update_result);
            });
    }

    public static void RequestPurchasedCostume(CostumeType type, OnRequestPurchasedCostume result)
    {
        JsonData request = new JsonData();
        // The costume type is sent as a byte code.
        request["COSTUME_TYPE"] = (byte) type;

        MaldivesUnityController.Instance.SendPacket("/GameItem/requestPurchaseCostume", request,
            (req_result, req, ack) =>
            {
                List<InventoryItem> purchased = null;
                if (req_result.isSuccess)
                {
                    // Each purchased costume returned in PURCHASED_COSTUMES is refreshed into the
                    // inventory. A null list skips the loop and is passed to the callback as is.
                    purchased = JsonMapper.ToObject<List<InventoryItem>>(ack["PURCHASED_COSTUMES"].ToJson());

                    if (purchased != null)
                    {
                        for (int i = 0; i < purchased.Count; ++i)
                            MaldivesInventory.Instance.Refresh(purchased[i]);
                    }
                }

                if (result != null)
                    result(req_result, purchased);
            });
    }

    public static void RequestDownloadGameItemInfo(OnDownloadGameItemInfo result)
    {
        MaldivesUnityController.Instance.SendPacket("Gameitem/DownloadGameitemInfo", new JsonData(),
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                // Item info is only parsed and handed back; storing it is left to the caller.
                List<GameItemInfo> infoList = null;
                if (download_result.isSuccess)
                {
                    infoList = JsonMapper.ToObject<List<GameItemInfo>>(ack["ITEM_INFO"].ToJson());
                }

                if (result != null)
                    result(download_result, infoList);
            });
    }

    public static void RequestDownloadGameshopProduct(int productGroup, OnDownloadGameshopProduct result)
    {
        JsonData request = new JsonData();
        // The product group selects which shop product list the server returns under SHOP_PRODUCT.
        request["PRODUCT_GROUP"] = (int) productGroup;

        MaldivesUnityController.Instance.SendPacket("Gameitem/DownloadGameshopProduct", request,
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<GameShopProduct> productList = null;
                if (download_result.isSuccess)
                {
                    productList = JsonMapper.ToObject<List<GameShopProduct>>(ack["SHOP_PRODUCT"].ToJson());
                }

                if (result != null)
                    result(download_result, productList);
            });
    }

    public static void RequestDownloadUserInventory(OnDownloadUserInventory result)
    {
        MaldivesUnityController.Instance.SendPacket("Gameitem/DownloadUserInventory", new JsonData(),
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                // Parsed inventory is returned without being applied to the local inventory
                // singleton.
                List<InventoryItem> inven = null;
                if (download_result.isSuccess)
                {
                    inven = JsonMapper.ToObject<List<InventoryItem>>(ack["USER_INVENTORY"].ToJson());
                }

                if (result != null)
                    result(download_result, inven);
            });
    }

    public static void RequestPurchaseGameshopProduct(int productId, OnPurchaseGameshopProduct result)
    {
        JsonData request = new JsonData();
        request["PRODUCT_ID"] = productId;

        MaldivesUnityController.Instance.SendPacket("Gameitem/PurchaseGameshopProduct", request,
            (MaldivesResult purchase_result, JsonData req, JsonData ack) =>
            {
                InventoryItem inven = null;
                long? blackGold = null;
                ClanExpChangeInfo clanExpInfo = null;
                if (purchase_result.isSuccess )
                {
                    // All three reply parts are optional and parsed only when their key exists.
                    // SHARE_CASH_RESULT is read as a long.
                    if (ack.ContainsKey("INVENTORY_ITEM"))
                        inven = JsonMapper.ToObject<InventoryItem>(ack["INVENTORY_ITEM"].ToJson());

                    if (ack.ContainsKey("CLAN_EXP_INFO"))
                        clanExpInfo = JsonMapper.ToObject<ClanExpChangeInfo>(ack["CLAN_EXP_INFO"].ToJson());

                    if (ack.ContainsKey("SHARE_CASH_RESULT"))
                        blackGold = (long) ack["SHARE_CASH_RESULT"];

                    // The profile and inventory are refreshed, and the clan inventory is marked
                    // for reload on its next view, because a purchase may affect it.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
                    MaldivesInventory.Instance.Refresh(inven);

                    MonoSingleton<ClanManager>.instance.isNeedRefreshClanInventory = true;
                }

                if (result != null)
                    result(purchase_result, inven, blackGold, clanExpInfo);
            });
    }

    public static void PurchaseStatReset(int productId, int coachId, OnPurchaseStatReset result)
    {
        JsonData request = new JsonData();
        request["PRODUCT_ID"] = productId;
        request["COACH_ID"] = coachId;

        MaldivesUnityController.Instance.SendPacket("GameItem/PurchaseStatReset", request,
            (MaldivesResult purchase_result, JsonData req, JsonData ack) =>
            {
                StatData stat = null;
                if (purchase_result.isSuccess)
                {
                    // The profile is refreshed from the USER_DATA sub-object rather than the whole
                    // ack. The new stats are applied both to the stored stats and to the current
                    // player object.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"]);
                    stat = JsonMapper.ToObject<StatData>(ack["CURRENT_STAT"].ToJson());
                    MonoSingleton<PCDataManager>.instance.stats.UpdateStat(stat);

                    GameManager.player.SetStats(stat);
                }

                if (result != null)
                    result(purchase_result, stat);
            });
    }

    public static void RequestConsumeGameItem(long itemSn, int count, OnConsumeGameItem result)
    {
        JsonData request = new JsonData();
        request["ITEM_SN"] = itemSn;
        request["CONSUME_COUNT"] = count;
        // MATCH_TYPE falls back to eMatchType.NONE when no GameManager instance exists, for
        // example outside a match.
        request["MATCH_TYPE"] = MonoSingleton<GameManager>.instance == null
            ? (int) eMatchType.NONE
            : (int) MonoSingleton<GameManager>.instance.matchType;

        MaldivesUnityController.Instance.SendPacket("Gameitem/ConsumeGameitem", request,
            (MaldivesResult consume_result, JsonData req, JsonData ack) =>
            {
                InventoryItem inven = null;
                if (consume_result.isSuccess)
                {
                    // CONSUME_RESULT is required on this route. Play logs are refreshed from the
                    // whole ack, not from a parsed list.
                    inven = JsonMapper.ToObject<InventoryItem>(ack["CONSUME_RESULT"].ToJson());

                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
                    MaldivesInventory.Instance.Refresh(inven);
                    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack);

                    AchievementManager.OnRefreshItem();
                    AchievementManager.OnAlways();
                }

                if (result != null)
                    result(consume_result, inven);
            });
    }

    public static void RequestUseItemByCash(int productId, int consumeCount, OnConsumeGameItem result)
    {
        JsonData request = new JsonData();
        request["PRODUCT_ID"] = productId;
        // Uses the same consume route but identifies the item by product id instead of an item
        // serial.
        request["CONSUME_COUNT"] = consumeCount;
        request["MATCH_TYPE"] = MonoSingleton<GameManager>.instance == null
            ? (int) eMatchType.NONE
            : (int) MonoSingleton<GameManager>.instance.matchType;

        MaldivesUnityController.Instance.SendPacket("Gameitem/ConsumeGameitem", request,
            (MaldivesResult consume_result, JsonData req, JsonData ack) =>
            {
                InventoryItem inven = null;

                if (consume_result.isSuccess)
                {
                    // CONSUME_RESULT is optional on this path, so the inventory is refreshed only
                    // when the server returned an item.
                    if (ack.ContainsKey("CONSUME_RESULT"))
                    {
                        inven = JsonMapper.ToObject<InventoryItem>(ack["CONSUME_RESULT"].ToJson());
                        MaldivesInventory.Instance.Refresh(inven);
                    }

                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
                    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack);

                    AchievementManager.OnRefreshItem();
                    AchievementManager.OnAlways();
                }

                if (result != null)
                    result(consume_result, inven);
            });
    }

    public static void RequestConsumeClanItem(long clanIdx, long memberIdx, byte slotNo, eIAPGoodsType goodsType,
        OnConsumeClanItem result)
    {
        JsonData request = new JsonData();
        request["CLAN_IDX"] = clanIdx;
        request["MEMBER_IDX"] = memberIdx;
        // Goods type and slot number are widened to int for the request.
        request["GOODS_TYPE"] = (int) goodsType;
        request["SLOT_NO"] = (int) slotNo;

        MaldivesUnityController.Instance.SendPacket("Gameitem/ConsumeClanitem", request,
            (MaldivesResult consume_result, JsonData req, JsonData ack) =>
            {
                bool useSuccess = false;
                if (consume_result.isSuccess)
                {
                    // On this route CONSUME_RESULT is a boolean flag, not an item object as on the
                    // other consume routes.
                    useSuccess = (bool) ack["CONSUME_RESULT"];
                }

                if (result != null)
                    result(consume_result, useSuccess);
            });
    }

    public static void GloveDonate(long clanIdx, List<long> gloveSnList, OnGloveDonate result)
    {
        JsonData request = new JsonData();
        JsonData temp = new JsonData();
        temp.DeclareArray();
        
        foreach (long gear_sn in gloveSnList)
        {
            temp.Add(gear_sn);
        }

        request["CLAN_IDX"] = clanIdx;
        request["GEAR_SN_LIST"] = temp;

        MaldivesUnityController.Instance.SendPacket("GameItem/requestGearDonate", request,
            (MaldivesResult update_result, JsonData req, JsonData ack) =>
            {
                RewardItem rewardInfo = null;
                ClanExpChangeInfo expInfo = null;
                ClanInfo clanInfo = null;
                if (update_result.isSuccess)
                {
                    // REWARD_INFO and EXP_INFO are required on success. CLAN_INFO is optional and
                    // leaves clanInfo null when absent.
                    rewardInfo = JsonMapper.ToObject<RewardItem>(ack["REWARD_INFO"].ToJson());
                    expInfo = JsonMapper.ToObject<ClanExpChangeInfo>(ack["EXP_INFO"].ToJson());
                    if (ack.ContainsKey("CLAN_INFO"))
                    {
                        clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    }

                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);

                    if (MaldivesInventory.Available)
                    {
                        // Donated gears are removed locally by the serials the caller sent.
                        for (var i = 0; i < gloveSnList.Count; i++)
                            MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, gloveSnList[i]);
                    }
                }

                if (result != null)
                    result(update_result, rewardInfo, expInfo, clanInfo);
            });
    }

    public static void RequestDeleteExpiredItem(OnDeleteExpiredItem result, InventoryItem gameItem)
    {
        JsonData request = new JsonData();
        // gameItem must be non-null; only its serial is sent.
        request["DELETE_EXPIRED_ITEM_SN"] = gameItem.sn;

        MaldivesUnityController.Instance.SendPacket("GameItem/DeleteExpiredGameitem", request,
            (MaldivesResult delete_result, JsonData req, JsonData ack) =>
            {
                // All reply handling sits inside the callback null check, so with a null callback
                // the returned item is not re-equipped.
                if (result != null)
                {
                    if (delete_result.isSuccess)
                    {
                        if (ack.ContainsKey("RESULT_ITEM"))
                        {
                            GameItem equipItem = JsonMapper.ToObject<GameItem>(ack["RESULT_ITEM"].ToJson());
                            if (equipItem != null)
                            {
                                // A returned item is re-equipped only when its table entry is
                                // CostumeItemData, using that entry's costume type as the slot.
                                // Other item kinds are ignored.
                                if (GameItemTable.Instance.GetItemData(equipItem.id) is CostumeItemData costumeData)
                                    MonoSingleton<GameItemManager>.instance.EquipItem(equipItem,
                                        (short) costumeData.costumeType);
                            }
                        }
                    }

                    result(delete_result);
                }
            });
    }
    
    public static void RequestDownloadAllInventory(OnDownloadAllInventory result)
    {
        MaldivesUnityController.Instance.SendPacket("GameItem/DownloadAllInventory", new JsonData(),
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<InventoryItem> items = null;
                List<GearItem> gloves = null;
                List<ExperienceData> purchasedGloves = null;

                if (download_result.isSuccess)
                {
                    // USER_INVENTORY, USER_GLOVES and PURCHASED_GLOVES are all required on
                    // success. They are returned to the caller without touching local state.
                    items = JsonMapper.ToObject<List<InventoryItem>>(ack["USER_INVENTORY"].ToJson());
                    gloves = JsonMapper.ToObject<List<GearItem>>(ack["USER_GLOVES"].ToJson());
                    purchasedGloves =
                        JsonMapper.ToObject<List<ExperienceData>>(ack["PURCHASED_GLOVES"].ToJson());
                }

                if (result != null)
                    result(download_result, items, gloves, purchasedGloves);
            });
    }

    public static void RequestExchangeGoldByCash(int gold, OnExchangeGoldByCash result)
    {
        JsonData request = new JsonData();
        // Only the requested gold amount is sent; the server decides the cost.
        request["EXCHANGE_GOLD"] = gold;
        
        MaldivesUnityController.Instance.SendPacket("Gameitem/ExchangeGoldByCash", request,
            (MaldivesResult exchange_result, JsonData req, JsonData ack) =>
            {
                if (exchange_result.isSuccess)
                {
                    // Only the profile changes locally, since the exchange moves currency only.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
                }
                
                if (result != null)
                    result(exchange_result);
            });
    }

    public static void RequestPurchaseInventory(bool isShopPurchase,
        MaldivesBase<MaldivesInventory>.OnActionResult result)
    {
        JsonData request = new JsonData();
        // IS_SHOP_PURCHASED is passed through as the caller's flag. The callback uses the
        // inventory base class's action-result signature.
        request["IS_SHOP_PURCHASED"] = isShopPurchase;

        MaldivesUnityController.Instance.SendPacket("GameItem/PurchaseInventory", request,
            (MaldivesResult inven_result, JsonData req, JsonData ack) =>
            {
                if (inven_result.isSuccess)
                {
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
                }

                if (result != null)
                    result(inven_result);
            });
    }

    public static void RequestGearNotMaterial(long gear_sn, bool not_material, OnChangeGearOption result)
    {
        JsonData request = new JsonData();
        // Sets the NOT_MATERIAL flag on one gear. The changed gear is written both to the
        // inventory and to GameItemManager so the two copies stay in step.
        request["GEAR_SN"] = gear_sn;
        request["NOT_MATERIAL"] = not_material;

        // Reuses the OnChangeGearOption callback type, since the reply is also a single changed
        // gear.
        MaldivesUnityController.Instance.SendPacket("GameItem/requestChangeGearNotMaterial", request,
            (MaldivesResult change_result, JsonData req, JsonData ack) =>
            {
                GearItem changedGlove = null;
                if (change_result.isSuccess)
                {
                    changedGlove = JsonMapper.ToObject<GearItem>(ack["CHANGED_GEAR"].ToJson());
                    MaldivesInventory.Instance.Refresh(changedGlove);
                    MonoSingleton<GameItemManager>.instance.RefreshGearItem(changedGlove);
                }

                if (result != null)
                    result(change_result, changedGlove);
            });
    }
    
    
    public static void PurchaseGloveSelect(int productId, int glovesId, OnPurchaseGloveSelect result)
    {
        JsonData request = new JsonData();
        // Sends the product together with the chosen gear id.
        request["PRODUCT_ID"] = productId;
        request["GEAR_ID"] = glovesId;

        MaldivesUnityController.Instance.SendPacket("GameItem/PurchaseGloveSelect", request,
            (MaldivesResult purchase_result, JsonData req, JsonData ack) =>
            {
                GameItemReward reward = null;
                if (purchase_result.isSuccess)
                {
                    // The profile is refreshed from USER_DATA. The parsed reward is then passed to
                    // RewardService.ApplyReward before the callback runs, so callers see it
                    // already applied.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"]);
                    reward = JsonMapper.ToObject<GameItemReward>(ack["REWARD_INFO"].ToJson());
                    RewardService.ApplyReward(reward);
                }

                if (result != null)
                    result(purchase_result, reward);
            });
    }
}
