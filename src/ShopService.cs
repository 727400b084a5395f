/*
 * Keeps the shop's product catalogue, rotation lineup, subscription expiries, CRM alarm lists and
 * rotation-shop ad state in static fields, all refreshed from server replies.
 * RequestShopProductData fetches and caches the product lists for ten minutes and rebuilds the
 * item sale table, which IsSale then reads. RequestPurchaseShopProduct sends a purchase either
 * through in-app billing or to the server, and both routes end in RefreshShopData. RefreshShopData
 * applies box rewards, purchased items, the rotation list, staff, profile and subscription data
 * before calling back. Init must run first, since it loads subscriptions, warms the cache and
 * reads the ad condition that IsAdReady compares against the remaining rotation time.
 */
using System;
using System.Collections.Generic;
using Champion;
using Marlboro.ExceptionCode;
using Marlboro.Xml;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using Marlboro.Shop;
using UnityEngine;
using System.Linq;
using Marlboro.Rewards;
using MaldivesUnity;
using MaldivesUnity.Core.MaldivesWWW;
using Marlboro.Advertisement;
using Champion.Advertisement;

public class ShopService
{
    /// <summary>
    /// Lifetime of a cached product list. RequestShopProductData sets the expiry to now plus this
    /// many minutes, so a fetch at time t is reused until t + 10 minutes.
    /// </summary>
    private const int CACHED_PRODUCT_LIST_EXPIRE_MINUTE = 10;

    /// <summary>
    /// 即時報酬ショップの広告
    /// </summary>
    private static AdUnitData adRotationShop;

    /// <summary>
    /// 即時報酬ショップの広告表示条件
    /// </summary>
    private static int? adConditionRotationShop;

    public delegate void OnResultPurchase(MaldivesResult result, DateTime expiredDateTime, List<RotationProductData> rotation = null);
    public delegate void OnResultRequestShopProductData(MaldivesResult result, ShopProductInfo productInfo);
    public delegate void OnResultRotationProduct(MaldivesResult result, List<RotationProductData> listData, DateTime expiredDateTime);

    /// <summary>
    /// Reads the CRM list held by PCDataManager, so it reflects whatever RefreshShop last stored
    /// there, not the private _crmConditionInfo field.
    /// </summary>
    public static List<CRMConditionInfo> crmConditionInfo
    {
        get
        {
            return MonoSingleton<PCDataManager>.instance.crmList;
        }
    }

    /// <summary>
    /// Does a linear search of the subscription list set by Init or RefreshPeriodProduct. An id
    /// with no entry yields DateTime.MinValue.
    /// </summary>
    public static  DateTime GetSubscriptionExpiredDate(int id)
    {
        for (int i = 0; i < _subscriptionInfos.Count; i++)
        {
            var info = _subscriptionInfos[i];
            if (info.id == id)
            {
                return info.expired_datetime;
            }
        }

        return DateTime.MinValue;
    }

    /// <summary>
    /// Returns true while the stored expiry is still later than the current UTC time. An unknown id
    /// gives MinValue and therefore false.
    /// </summary>
    public static bool IsSubscriptionExpired(int id)
    {
        return GetSubscriptionExpiredDate(id) > CommonUtil.UTCNow;
    }

    /// <summary>
    /// Call once before the rest of the service is used. It replaces the subscription list only
    /// when the intent carries one, and the as-cast leaves the field null if that value is of
    /// another type.
    /// </summary>
    public static void Init(Intent it)
    {
        if (it.Contains("SUBSCRIPTION_INFO"))
        {
            _subscriptionInfos = it["SUBSCRIPTION_INFO"] as List<SubscriptionInfo>;
        }

        // The empty callback only warms _cachedProductInfo, so later calls and GetAdExpireTimeSecs
        // have data without waiting.
        ShopService.RequestShopProductData((result, productInfo) =>
        {
        });

        // 広告
        adRotationShop = AdTable.Instance.Get("RotationShop");
        // The condition is kept only when ParamCondition parses as an integer. Otherwise
        // adConditionRotationShop is not set here, and with no earlier value IsAdValid stays false
        // and no ad is offered.
        if (adRotationShop != null)
        {
            int adCondition = 0;
            if (int.TryParse(adRotationShop.ParamCondition, out adCondition))
            {
                adConditionRotationShop = adCondition;
            }
        }

        // Re-arms the countdown alarm popup, which ShowCountDownAlarmPopup turns off after showing
        // it once.
        canDeadlinePopupView = true;
    }

    /// <summary>
    /// Holds one server reply of product lists, one list per shop category, along with the rotation
    /// lineup and its purchase expiry. Lists stay null until SetShopProductList or SetRotationInfo
    /// fills them.
    /// </summary>
    public class ShopProductInfo
    {
        /// <summary>
        /// 即時ローテーション
        /// </summary>
        private List<RotationProductData> _rotationProductList;
        /// <summary>
        /// The rotation lineup's purchase deadline. It stays DateTime.MinValue until
        /// SetRotationInfo runs, and the cache check and ad timer both read it through
        /// GetExpireDateTime.
        /// </summary>
        private DateTime rotationExpireDateTime;

        /// <summary>
        /// クォーツ/Staff 壁紙/称号カード/イヤリング
        /// コインブレード/UBオーラ[今はない]
        /// </summary>
        private List<ShopProductData> _otherProductList;

        /// <summary>
        /// 週替わりローテーション
        /// </summary>
        private List<ShopProductData> _boxProductList;

        /// <summary>
        /// コスチュームBOX
        /// </summary>
        private List<ShopProductData> _costumeBoxProductList;

        /// <summary>
        /// ゴールド
        /// </summary>
        private List<ShopProductData> _goldProductList;

        /// <summary>
        /// ダイヤ
        /// </summary>
        private List<ShopProductData> _cashProductList;

        private List<ShopProductData> _subscriptionProductList;

        public ShopProductInfo()
        {
        }

        /// <summary>
        /// Builds a fresh rotation list each time. Ids that the purchase table cannot resolve as
        /// RotationProductData are dropped, and the server's buy count is written onto each object
        /// the table returns.
        /// </summary>
        public void SetRotationInfo(ShopRotationInfoData info)
        {
            var rotationList = info.GetRotationDataList();
            _rotationProductList = new List<RotationProductData>();
            this.rotationExpireDateTime = info.PurchaseExpiredDateTime;
            foreach (var data in rotationList)
            {
                var rotationProduct = ShopPurchaseTable.Instance.GetPurchaseData(data.rotationProductId) as RotationProductData;
                if (rotationProduct != null)
                {
                    rotationProduct.buyCount = data.rotationProductBuyCount;
                    _rotationProductList.Add(rotationProduct);
                }
            }
        }

        /// <summary>
        /// カテゴリーの名で有効期限を求める
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public DateTime GetExpireDateTime(ShopCategory category)
        {
            // Only the rotation category carries an expiry. Every other category returns MinValue,
            // which GetAdExpireTimeSecs treats as "no timer".
            switch (category)
            {
            case ShopCategory.ROT:
                return rotationExpireDateTime;
            }
            return DateTime.MinValue;
        }

        public List<RotationProductData> GetRotationProductList()
        {
            return _rotationProductList;
        }

        /// <summary>
        /// ROT and any unlisted category fall to default and are ignored. Rotation data must go
        /// through SetRotationInfo instead.
        /// </summary>
        public void SetShopProductList(ShopCategory category, List<ShopProductData> productList)
        {
            switch (category)
            {
            case ShopCategory.ITEM:
                _otherProductList = productList;
                break;
            case ShopCategory.BOX:
                _boxProductList = productList;
                break;
            case ShopCategory.COSTUMEBOX:
                _costumeBoxProductList = productList;
                break;
            case ShopCategory.TICKET:
                _goldProductList = productList;
                break;
            case ShopCategory.CHARGE:
                _cashProductList = productList;
                break;
            case ShopCategory.SUBSCRIPTION_ITEM:
                _subscriptionProductList = productList;
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Returns null both for a category never set by the last reply and for categories such as
        /// ROT that have no list here.
        /// </summary>
        public List<ShopProductData> GetShopProductList(ShopCategory category)
        {
            switch (category)
            {
            case ShopCategory.ITEM:
                return _otherProductList;

            case ShopCategory.BOX:
                return _boxProductList;

            case ShopCategory.COSTUMEBOX:
                return _costumeBoxProductList;

            case ShopCategory.TICKET:
                return _goldProductList;

            case ShopCategory.CHARGE:
                return _cashProductList;
            case ShopCategory.SUBSCRIPTION_ITEM:
                return _subscriptionProductList;
            default:
                break;
            }
            return null;
        }
    }

    private static List<CRMConditionInfo> _crmConditionInfo = new List<CRMConditionInfo>();
    private static List<SubscriptionInfo> _subscriptionInfos = new List<SubscriptionInfo>();

    /// <summary>
    /// Set false once the countdown popup has been shown and true again by Init.
    /// CanShowCountDownAlarmPopup checks it.
    /// </summary>
    public static bool canDeadlinePopupView = true;
    /// <summary>
    /// The last successful product list reply, or null after a failed fetch.
    /// RequestResetRotationShop replaces only its rotation part.
    /// </summary>
    private static ShopProductInfo _cachedProductInfo = null;
    /// <summary>
    /// MinValue means the cache is stale, so ResetShopProductData forces the next
    /// RequestShopProductData to hit the server.
    /// </summary>
    private static DateTime cachedProductListExpireTime = DateTime.MinValue;

    /// <summary>
    /// Maps an item id to the category it is on sale in. It is cleared and rebuilt on each full
    /// product list fetch, while rotation resets only add to it.
    /// </summary>
    private static Dictionary<int, ShopCategory> itemSalesTable = new Dictionary<int, ShopCategory>();

    public ShopService()
    {
    }

    /// <summary>
    /// 即時ローテーション情報を取る
    /// </summary>
    /// <param name="callback"></param>
    public static void RequestRotationProduct(OnResultRotationProduct callback)
    {
        // Uses the same endpoint as the full product list but with an empty body, and keeps only
        // the rotation part of the reply. The cache is not touched.
        var nativeApiName = "Shop/RequestShopProductList";
        var jd = new JsonData();

        MaldivesUnityController.Instance.SendPacket(nativeApiName, jd, (req_result, req, ack) =>
        {
            var listData = new List<RotationProductData>();
            // On failure, or when the reply has no rotation list, the callback still runs with an
            // empty list and this default DateTime.
            DateTime expiredDateTime = new DateTime();

            if (req_result.isSuccess && ack.ContainsKey("ROTATIONPRODUCT_LIST"))
            {
                var data = JsonMapper.ToObject<ShopRotationInfoData>(ack["ROTATIONPRODUCT_LIST"].ToJson());
                var list = data.GetRotationDataList();
                expiredDateTime = data.PurchaseExpiredDateTime;

                foreach (var x in list)
                {
                    var rotationProduct = ShopPurchaseTable.Instance.GetPurchaseData(x.rotationProductId) as RotationProductData;
                    if (rotationProduct != null)
                    {
                        rotationProduct.buyCount = x.rotationProductBuyCount;
                        listData.Add(rotationProduct);
                    }
                }
            }

            if (callback != null)
            {
                callback(req_result, listData, expiredDateTime);
            }
        });
    }
    /// <summary>
    /// Looks up the shop config first, then chooses the billing route depending on whether the id
    /// is an in-app product. productCount and packageID are passed through to the server or to
    /// RefreshShopData.
    /// </summary>
    public static void RequestPurchaseShopProduct(int productID, OnResultPurchase purchaseCallback, int packageID = 0, int productCount = 0)
    {
        ShopData shop = ShopTable.Instance.Get(productID);
        if (shop == null)
        {
            if (purchaseCallback != null)
            {
                MaldivesResult r = MaldivesResult.CreateError(ExceptionCodes.CONFIG_NOT_FOUND_SHOP, null);
                // A missing config reports CONFIG_NOT_FOUND_SHOP with MinValue as expiry and no
                // rotation list, and nothing is sent.
                purchaseCallback(r, DateTime.MinValue);
            }
            return;
        }

        var inapp = InAppPurchaseTable.Instance.Get(productID);
        if (inapp != null)
        {
            // The purchase only starts inside this callback, after the guest-account check in
            // UIPopupShortcut lets it proceed.
            UIPopupShortcut.CheckBuyInAppItemForGuest(delegate
            {
                var id = inapp.GetMarketProductId(Champion.Util.Configuration.Market);
                // インアプリ決済サービスを呼び出す
                MaldivesPurchase.Instance.Purchase(id, inapp.ProductID, packageID, (result) =>
                {
                    // The billing result's data stands in for the server ack, so both routes share
                    // the same refresh and callback handling.
                    RefreshShopData(result.data, result, productID, productCount, packageID, purchaseCallback);
                    MaldivesMailPost.Instance.Invalidate();
                });
            });
        }
        else
        {
            // Non-billing products are bought through the server with the product id, count and
            // selected CRM package id.
            var nativeApiName = "Shop/RequestPurchaseShopProduct";
            var jd = new JsonData();
            jd["PRODUCT_ID"] = productID;
            jd["PRODUCT_COUNT"] = productCount;
            jd["SELECT_CRM_PACKAGE_ID"] = packageID;

            MaldivesUnityController.Instance.SendPacket(nativeApiName, jd, (req_result, req, ack) =>
            {
                RefreshShopData(ack, req_result, productID, productCount, packageID, purchaseCallback);
                MaldivesMailPost.Instance.Invalidate();
            });
        }
    }

    /// <summary>
    /// Applies a purchase reply to local game state in a fixed order: box rewards, then purchased
    /// items, then the rotation list, staff, profile and period products. The callback always runs
    /// last, even on failure, with an empty list and a default expiry in that case.
    /// </summary>
    public static void RefreshShopData(JsonData ack, MaldivesResult result, int productID, int productCount, int packageID, OnResultPurchase purchaseCallback)
    {
        var listData = new List<RotationProductData>();
        DateTime expiredDateTime = new DateTime();

        if (result.isSuccess && ack != null)
        {
            //プロトコール対応　製品情報が入ってくるので表示用キックする(ボックスチケット対応)

            //use箱とcostume箱の２種類のうけとりが必要
            if (ack.ContainsKey("get_box_item_list"))
            {
                // The product data gives the box id for the open-box popup. Only BoxProductData
                // and CostumeBoxProductData carry one, so other types leave it at 0.
                var productData = ShopPurchaseTable.Instance.GetPurchaseData(productID);

                int _boxid = 0;

                if (productData is BoxProductData)
                {
                    _boxid = (productData as BoxProductData).boxID;
                }
                else if(productData is CostumeBoxProductData)
                {
                    _boxid = (productData as CostumeBoxProductData).boxID;
                }

                // Rewards are applied whenever the product is known, but the popup also needs a
                // positive box id and a non-null item list. A product of another type gets its
                // rewards with no popup.
                if (productData != null)
                {
                    List<GameItemReward> itemList = TimeBoxService.ApplyRewardBox(ack);

                    if (_boxid > 0 && itemList != null)
                    {
                        UIPopupUtil.ShowBoxOpenPopup(_boxid, itemList);
                    }
                }
            }

            if (ack.ContainsKey("PURCHASE_ITEM_INFO"))
            {
                //購入したアイテム情報を解析して、ゲーム内のユーザーステータスに反映させる
                List<GameItemReward> itemReward = JsonMapper.ToObject<List<GameItemReward>>(ack["PURCHASE_ITEM_INFO"].ToJson());

                if (itemReward != null)
                {
                    RewardService.ApplyReward(itemReward);
                }
            }

            // Same parsing as RequestRotationProduct, so the caller gets the refreshed rotation
            // lineup and its deadline after a purchase.
            if (ack.ContainsKey("ROTATIONPRODUCT_LIST"))
            {
                var data = JsonMapper.ToObject<ShopRotationInfoData>(ack["ROTATIONPRODUCT_LIST"].ToJson());
                var list = data.GetRotationDataList();
                expiredDateTime = data.PurchaseExpiredDateTime;

                foreach (var x in list)
                {
                    var rotationProduct = ShopPurchaseTable.Instance.GetPurchaseData(x.rotationProductId) as RotationProductData;
                    if (rotationProduct != null)
                    {
                        rotationProduct.buyCount = x.rotationProductBuyCount;
                        listData.Add(rotationProduct);
                    }
                }
            }

            // Each of these reads its own keys from the same ack, so passing the whole reply lets
            // staff, profile and shop state update together.
            StaffService.RefreshStaffInfo(ack);

            MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

            //期間限定商品更新を実行する 買い物で終了した場合
            RefreshPeriodProduct(ack);
        }

        if (purchaseCallback != null)
        {
            purchaseCallback(result, expiredDateTime, listData);
        }
    }

    /// <summary>
    /// Hands the ack to PCDataManager.RefreshShop, which supplies the CRM list, and replaces the
    /// subscription list only when the reply includes one.
    /// </summary>
    public static void RefreshPeriodProduct(JsonData ack, OnResultPurchase purchaseCallback = null)
    {
        MonoSingleton<PCDataManager>.instance.RefreshShop(ack);
        if (ack.ContainsKey("SUBSCRIPTION_INFO"))
        {
            _subscriptionInfos = JsonMapper.ToObject<List<SubscriptionInfo>>(ack["SUBSCRIPTION_INFO"].ToJson());
        }
    }

    /// <summary>
    /// 指定商品のCRM条件情報を返す
    /// </summary>
    /// <returns>The CRM condition info.</returns>
    /// <param name="productID">Product I.</param>
    public static CRMConditionInfo GetCRMConditionInfo(int productID)
    {
        // Find returns the first entry whose crm_id equals the product id, or null when none
        // match.
        if (crmConditionInfo == null)
        {
            return null;
        }

        return crmConditionInfo.Find(
                o =>
        {
            return o.crm_id == productID;
        });
    }

    /// <summary>
    /// With auto set, only alarm items not yet recorded in the CRM notification store are shown,
    /// and the flag is also passed on to the popup.
    /// </summary>
    public static void ShowAlarmPopup(bool auto = false)
    {
        var dataList = GetAlarmItems(MonoSingleton<PCDataManager>.instance.crmList, auto);

        //ポップアップUIブリッジに渡すメッセージ
        Intent message = new Intent();
        message.AddIntentData("ITEMS", dataList);
        message.AddIntentData("AUTO", auto);

        UIPopupUtil.ShowPopup("ShopAlarmPopup", message, true);
    }

    /// <summary>
    /// Shows the deadline popup and then turns it off until Init runs again, so it appears at most
    /// once per Init.
    /// </summary>
    public static void ShowCountDownAlarmPopup()
    {
        var dataList = GetDeadlineAlarmItems(MonoSingleton<PCDataManager>.instance.crmList, true);

        Intent message = new Intent();
        message.AddIntentData("ITEMS", dataList);

        UIPopupUtil.ShowPopup("CountDownShopAlarmPopup", message, true);

        canDeadlinePopupView = false;
    }

    /// <summary>
    /// True only when at least one deadline item qualifies and the popup has not already been shown
    /// since Init. A null list from GetDeadlineAlarmItems counts as empty.
    /// </summary>
    public static bool CanShowCountDownAlarmPopup()
    {
        var dataList = GetDeadlineAlarmItems(MonoSingleton<PCDataManager>.instance.crmList, true);
        if (dataList == null || dataList.Count == 0)
        {
            return false;
        }
        if (!canDeadlinePopupView)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null before filtering when GameService's server flag at the top is set, and an empty
    /// list for null input. Otherwise it returns the unbought, unexpired CRM items whose product
    /// has Alarm set, ordered by the product's orderNo.
    /// </summary>
    public static List<CRMConditionInfo> GetAlarmItems(List<CRMConditionInfo> items, bool newOnly = false)
    {
        if (GameService.IsReviewServer)
        {
            return null;
        }

        //古い順
        var _items = new SortedList<int, CRMConditionInfo>();

        // The SortedList is keyed by orderNo, so the result comes out in ascending orderNo. Two
        // qualifying products with the same orderNo would make Add throw an ArgumentException.
        if (items != null)
        {
            CRMProductData data = null;
            foreach (var x in items)
            {
                // In newOnly mode, items whose crm_id already exists in the CRM notification store
                // are skipped, so only unseen offers come back.
                if (newOnly)
                {
                    if (Champion.Game.NotificationExtension.CRM.Exist(x.crm_id))
                    {
                        continue;
                    }
                }

                //購入済みに表示しないもの
                if (x.buy || CommonUtil.IsExpired(x.expired_date))
                {
                    continue;
                }

                // Items whose id does not resolve to a CRMProductData in the purchase table are
                // dropped without error.
                data = ShopPurchaseTable.Instance.GetPurchaseData(x.crm_id) as CRMProductData;

                if (data != null && data.Alarm)
                {
                    _items.Add(data.orderNo, x);
                }
            }
        }

        var list = _items.Values.ToList();

        return list;
    }

    /// <summary>
    /// Picks the CRM offers that have entered their countdown window. It uses two lookups:
    /// CRMProductTable for the countdown and alarm settings, and ShopPurchaseTable for a second
    /// Alarm check. The newOnly parameter is not read here.
    /// </summary>
    public static List<CRMConditionInfo> GetDeadlineAlarmItems(List<CRMConditionInfo> items, bool newOnly = false)
    {
        if (GameService.IsReviewServer)
        {
            return null;
        }

        var alarmList = new List<CRMConditionInfo>();

        if (items != null)
        {
            foreach (var x in items)
            {
                // This lookup is dereferenced below without a null check, so every crm_id in the
                // list is expected to have an entry in CRMProductTable.
                CRMProductData data = CRMProductTable.Instance.GetCRMData(x.crm_id);
                //購入済みに表示しないもの
                if (x.buy || CommonUtil.IsExpired(x.expired_date))
                {
                    continue;
                }
                //表示制限商品は表示しない
                if (!data.Alarm)
                {
                    continue;
                }

                //カウントダウン表示対象ではない商品は除外
                if (data.CRMCountDown == -1)
                {
                    continue;
                }

                // CRMCountDown is in minutes before expiry. For example, an offer expiring at
                // 18:00 with CRMCountDown 60 gives 17:00, and the item is kept once
                // CommonUtil.IsExpired reports that moment as passed.
                var countDownTime = x.expired_date.AddMinutes(-data.CRMCountDown);
                //今が表示対象時間を過ぎているか
                if (!CommonUtil.IsExpired(countDownTime))
                {
                    continue;
                }

                CRMProductData _data = ShopPurchaseTable.Instance.GetPurchaseData(x.crm_id) as CRMProductData;

                if (_data != null && _data.Alarm)
                {
                    alarmList.Add(x);
                }
            }
            // Sorts by expiry, earliest first, and breaks ties by the product's orderNo. Equal on
            // both gives 0, so the order between those items is left to List.Sort.
            alarmList.Sort((a, b) =>
            {
                //期限が短い順
                int orderNo = a.expired_date.CompareTo(b.expired_date);
                if (orderNo != 0) return orderNo;

                //アラートオーダー順
                CRMProductData aProduct = CRMProductTable.Instance.GetCRMData(a.crm_id);
                CRMProductData bProduct = CRMProductTable.Instance.GetCRMData(b.crm_id);
                int orderSN = aProduct.orderNo.CompareTo(bProduct.orderNo);
                if (orderSN != 0) return orderSN;
                return 0;
            });
        }

        return alarmList;
    }

    /// <summary>
    /// Only the cache expiry is cleared. The old product info stays in place, so
    /// GetAdExpireTimeSecs keeps working until the next fetch replaces it.
    /// </summary>
    public static void ResetShopProductData()
    {
        cachedProductListExpireTime = DateTime.MinValue;
    }

    /// <summary>
    /// ショップの商品リストを取得
    /// 
    /// </summary>
    /// <param name="callback"></param>
    public static void RequestShopProductData(OnResultRequestShopProductData callback)
    {
        // The cache is reused only while both its ten-minute lifetime and the rotation deadline
        // are still ahead of UTC now. Whichever passes first forces a new request.
        if (_cachedProductInfo != null && cachedProductListExpireTime > CommonUtil.UTCNow
            && _cachedProductInfo.GetExpireDateTime(ShopCategory.ROT) > CommonUtil.UTCNow)
        {
            var r2 = MaldivesResult.CreateSuccess();
            if (callback != null)
            {
                callback(r2, _cachedProductInfo);
            }
            return;
        }

        var jd = new JsonData();

        // On success the sale table and the product info are rebuilt from scratch. The rotation
        // list must be set first because SetRotationShopProducts writes into the new
        // _cachedProductInfo.
        MaldivesUnityController.Instance.SendPacket("Shop/RequestShopProductList", jd, (req_result, req, ack) =>
        {
            if (req_result.isSuccess)
            {
                // Clear cache
                itemSalesTable.Clear();
                // Set cache
                _cachedProductInfo = new ShopProductInfo();
                SetRotationShopProducts(ack);

                if (ack.ContainsKey("OTHERPRODUCT_LIST"))
                {
                    _cachedProductInfo.SetShopProductList(ShopCategory.ITEM, JsonMapper.ToObject<List<ShopProductData>>(ack["OTHERPRODUCT_LIST"].ToJson()));
                }

                if (ack.ContainsKey("BOXPRODUCT_LIST"))
                {
                    var productList = JsonMapper.ToObject<List<ShopProductData>>(ack["BOXPRODUCT_LIST"].ToJson());
                    _cachedProductInfo.SetShopProductList(ShopCategory.BOX, productList);
                    // Only box products and the rotation list feed the sale table. Other
                    // categories are cached but never marked as on sale.
                    SetSalesTable(productList);
                }

                if (ack.ContainsKey("COSTUMEBOXPRODUCT_LIST"))
                {
                    _cachedProductInfo.SetShopProductList(ShopCategory.COSTUMEBOX, JsonMapper.ToObject<List<ShopProductData>>(ack["COSTUMEBOXPRODUCT_LIST"].ToJson()));
                }
                
                if (ack.ContainsKey("GOLDPRODUCT_LIST"))
                {
                    _cachedProductInfo.SetShopProductList(ShopCategory.TICKET, JsonMapper.ToObject<List<ShopProductData>>(ack["GOLDPRODUCT_LIST"].ToJson()));
                }

                if (ack.ContainsKey("CASHPRODUCT_LIST"))
                {
                    _cachedProductInfo.SetShopProductList(ShopCategory.CHARGE, JsonMapper.ToObject<List<ShopProductData>>(ack["CASHPRODUCT_LIST"].ToJson()));
                }

                if (ack.ContainsKey("SUBSCRIPTIONPRODUCT_LIST"))
                {
                    _cachedProductInfo.SetShopProductList(ShopCategory.SUBSCRIPTION_ITEM, JsonMapper.ToObject<List<ShopProductData>>(ack["SUBSCRIPTIONPRODUCT_LIST"].ToJson()));
                }

                // The ten-minute lifetime starts only after a successful reply. A failure below
                // drops the cache so the next call retries at once.
                cachedProductListExpireTime = CommonUtil.UTCNow + new TimeSpan(0, CACHED_PRODUCT_LIST_EXPIRE_MINUTE, 0);
            }
            else
            {
                _cachedProductInfo = null;
                cachedProductListExpireTime = DateTime.MinValue;
            }

            if (callback != null)
            {
                // On failure the callback receives null product info along with the failed result.
                callback(req_result, _cachedProductInfo);
            }
        });
    }

    /// <summary>
    /// ローテーション商品をセット
    /// </summary>
    /// <param name="ack"></param>
    private static void SetRotationShopProducts(JsonData ack)
    {
        // Replies without a rotation list leave the cache unchanged. The null check creates the
        // holder when this runs from RequestResetRotationShop before any full fetch has succeeded.
        if (ack.ContainsKey("ROTATIONPRODUCT_LIST"))
        {
            var info = JsonMapper.ToObject<ShopRotationInfoData>(ack["ROTATIONPRODUCT_LIST"].ToJson());
            if (_cachedProductInfo == null)
            {
                _cachedProductInfo = new ShopProductInfo();
            }
            _cachedProductInfo.SetRotationInfo(info);
            if (info != null)
            {
                SetSalesTable(info.GetProductList());
            }
        }
    }

    /// <summary>
    /// Resolves each listed product id through the purchase table, skipping null entries. Ids the
    /// table cannot resolve reach the single-item overload as null and are ignored there.
    /// </summary>
    private static void SetSalesTable(List<ShopProductData> products)
    {
        if (products == null)
        {
            return;
        }

        foreach (var p in products)
        {
            if (p == null)
            {
                continue;
            }

            var item = ShopPurchaseTable.Instance.GetPurchaseData(p.productId);

            SetSalesTable(item);
        }
    }

    private static void SetSalesTable(List<ShopBaseData> items)
    {
        if (items == null)
        {
            return;
        }

        foreach (var i in items)
        {
            SetSalesTable(i);
        }
    }

    /// <summary>
    /// セールされているアイテム情報を設定する
    /// </summary>
    /// <param name="purchaseData"></param>
    private static void SetSalesTable(ShopBaseData purchaseData)
    {
        // Products with used set to false contribute nothing. Otherwise every item id the product
        // contains is recorded under the product's own category.
        if (purchaseData == null || purchaseData.used == false)
        {
            return;
        }

        var items = purchaseData.GetContainedItems();
        if (items == null)
        {
            return;
        }

        foreach (var categoryItem in items)
        {
            SetSalesTable(categoryItem, purchaseData.category);
        }
    }

    /// <summary>
    /// If an item is already recorded under another category, the one with the smaller enum value
    /// is kept. For example, a stored value of 3 and an incoming value of 1 leave 1. A repeat of
    /// the same category changes nothing.
    /// </summary>
    private static void SetSalesTable(int itemId, ShopCategory category)
    {
        ShopCategory prevCategory = ShopCategory.ROT;
        // 同じ商品が複数のカテゴリで売られている場合は安いカテゴリ毎のみ表示する
        if (itemSalesTable.TryGetValue(itemId, out prevCategory))
        {
            if (prevCategory == category)
            {
                return;
            }
            itemSalesTable[itemId] = (ShopCategory)Mathf.Min((int)prevCategory, (int)category);
        }
        else
        {
            itemSalesTable.Add(itemId, category);
        }
    }

    /// <summary>
    /// An item counts as on sale once any product list fetched or reset since the last full fetch
    /// contained it.
    /// </summary>
    public static bool IsSale(int itemId)
    {
        return itemSalesTable.ContainsKey(itemId);
    }

    public static bool IsSale(int itemId, out ShopCategory category)
    {
        bool ret = itemSalesTable.TryGetValue(itemId, out category);
        return ret;
    }

    /// <summary>
    /// 広告情報が有効か
    /// </summary>
    private static bool IsAdValid
    {
        get
        {
            return adRotationShop != null && adConditionRotationShop != null;
        }
    }

    /// <summary>
    /// Offers the ad only when the ad manager has one loaded and more rotation time remains than
    /// the condition allows. For example, with a condition of 300 and 600 seconds left, it returns
    /// true. With 200 seconds left, it returns false.
    /// </summary>
    public static bool IsAdReady()
    {
        if (!IsAdValid)
        {
            return false;
        }

        if (!MonoSingleton<AdManager>.instance.IsReady(adRotationShop.ID))
        {
            return false;
        }

        float expire = GetAdExpireTimeSecs();

        return expire > adConditionRotationShop.Value;
    }

    /// <summary>
    /// Counts the seconds until the cached rotation deadline, floored at 0. It returns 0 when
    /// nothing is cached or no rotation expiry has been set.
    /// </summary>
    public static float GetAdExpireTimeSecs()
    {
        if (_cachedProductInfo == null)
        {
            return 0;
        }

        var expireDate = _cachedProductInfo.GetExpireDateTime(ShopCategory.ROT);

        if (expireDate == DateTime.MinValue)
        {
            return 0;
        }

        var timeSpan = expireDate - CommonUtil.UTCNow;
        return Mathf.Max(0, (float)timeSpan.TotalSeconds);
    }

    /// <summary>
    /// Requests the product list with the ad id attached through AdService.Set, then applies only
    /// the rotation part of the reply. The other cached lists and the cache expiry are left as they
    /// were.
    /// </summary>
    public static void RequestResetRotationShop(Action<MaldivesResult, ShopProductInfo> callback)
    {
        var req = new JsonData();
        if (adRotationShop != null)
        {
            AdService.Set(req, adRotationShop.ID);
        }

        var nativeApiName = "Shop/RequestShopProductList";
        MaldivesUnityController.Instance.SendPacket(nativeApiName, req, (result, _, ack) =>
        {
            if (result.isSuccess)
            {
                // Ad state is refreshed from the same reply before the rotation cache is replaced,
                // so the ad manager and the rotation lineup both reflect this reply.
                MonoSingleton<AdManager>.instance.Refresh(ack);

                SetRotationShopProducts(ack);
            }
            else
            {
                // On failure the server error popup is shown here, and the callback still receives
                // the previous cached info, which may be null.
                UIPopupShortcut.CreateServerRequestFailed(result, null);
            }

            if (callback != null)
            {
                callback(result, _cachedProductInfo);
            }
        });
    }
}
