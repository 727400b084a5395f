/*
 * Drives the shop panel: on entry it requests the rotating product list from the server, attaches
 * the render texture and subscribes to store purchase success. On exit it destroys generated grid
 * children and unsubscribes. A successful response runs Init, which wraps the result per shop
 * order entry, resizes the scroll clip region and the grid collider, and starts a one-second
 * timer. Each successful purchase is checked against CRM data so that starter pack buys are
 * logged.
 */
using System;
using System.Collections.Generic;
using MaldivesUnity;
using Marlboro;
using Marlboro.GameItem;
using Marlboro.Shop;
using UnityEngine;

public class UIInAppPanel : UIPanelActivity {
    [SerializeField] private UIPanel scrollPanel;
    [SerializeField] private GameObject grid;

    [SerializeField] private SimpleRenderTexture renderTexture;

    public static float CATEGORY_INTERVAL = 30f;
    public static float ROTATION_INTERVAL = -46f;
    public static float SCROLL_VIEW_SPACE = -800f;

    /// <summary>
    /// Static, so the selection is shared by all panels and persists after the shop is left.
    /// </summary>
    public static eIAPGoodsType selectIAPGoodsType;
    public static string selectProductType;

    readonly float UPDATE_TIME = 1f;

    #region layer methods
    protected void UpdateTime() {
    }

    public override void OnEnter() {
        ShopService.RequestRotationProduct(OnRequestResult);
        renderTexture.Attach();

        MaldivesPurchase.Instance.OnEnterShop();
        // Paired with the unsubscribe in OnExit, which runs only while MaldivesPurchase is
        // available.
        MaldivesPurchase.Instance.PurchaseSucceeded += OnPurchaseSucceeded;
        MonoSingleton<OutGameTutorialManager>.instance.PlayIndicator();
    }

    public override void OnExit() {
        // Children carrying SimpleRenderTexture are kept; all other children are destroyed.
        for(int ix = 0; ix < grid.transform.childCount; ix++) {
            var go = grid.transform.GetChild(ix);
            var render = go.GetComponent<SimpleRenderTexture>();
            if(render == null)
                UnityEngine.Object.Destroy(go.gameObject);
        }

        if(MaldivesPurchase.Available) {
            MaldivesPurchase.Instance.PurchaseSucceeded -= OnPurchaseSucceeded;
        }

        base.OnExit();
    }
    #endregion

    private void AllRefresh() {
    }

    void OnTriggerEnter(Collider coll) {
        if(coll.CompareTag("Trigger")) {
        }
    }

    void OnTriggerExit(Collider coll) {
        if(coll.CompareTag("Trigger")) {
        }
    }

    public void Init(List<RotationProductData> data, DateTime expiredDateTime) {
        var orderDatas = ShopPurchaseTable.Instance.orderList;

        foreach(var orderData in orderDatas) {
            var param = new ShopParamData(data, expiredDateTime, orderData);
        }

        CategoryRelocation();

        // Called by method name, so renaming UpdateTime stops the timer without a compile error.
        InvokeRepeating("UpdateTime", 0, UPDATE_TIME);
    }

    public void OnRequestResult(MaldivesResult result, List<RotationProductData> listData, DateTime expiredDateTime) {
        if(result.isSuccess) {
            // A successful response with no list leaves the panel unchanged.
            if(listData == null) {
                return;
            }

            Init(listData, expiredDateTime);
            AllRefresh();
            AutoScroll(ShopCategory.IAP_CATEGORY_BEST);
        } else {
            UIPopupShortcut.CreateServerRequestFailed(result);
        }
    }

    public void AutoScroll(ShopCategory type) {
        var scroll = scrollPanel.GetComponent<UIScrollView>();

    }

    void CategoryRelocation() {
        float over = 0;
        Vector4 start = scrollPanel.baseClipRegion;

        // Example: a clip region with x 0 gives x = (0 + 0 - 800) * 2 = -1600, so the collider is
        // 1600 units wide in the negative and centred at -400.
        float x = (start.x + over + SCROLL_VIEW_SPACE) * 2;

        scrollPanel.SetRect(0.0f, 0, x, start.w);

        BoxCollider collider = grid.GetComponent<BoxCollider>();
        collider.size = new Vector3(x, NGUITools.screenSize.y, 0);
        collider.center = new Vector3(x / 4, 0, 0);       
    }

    void OnScrollToSoftCurrency() {
        AutoScroll(ShopCategory.IAP_CATEGORY_EB);
    }

    void OnScrollToHardCurrency() {
        AutoScroll(ShopCategory.IAP_CATEGORY_BP);
    }
    
    private void OnPurchaseSucceeded(int productId) {
        var crmInfo = MonoSingleton<PCDataManager>.instance.GetCrmInfo(productId);
        // Logs a starter pack purchase only when the product has CRM info marked bought and its
        // CRM data has Alarm set.
        if(crmInfo != null && crmInfo.buy) {
            var crmData = CRMProductTable.Instance.GetCRMData(crmInfo.crm_id);
            if(crmData != null && crmData.Alarm) {
                LogManager.instance.UserAction(LogBase.ActionName.STARTERPACK_SHOP_BUY, productId.ToString());
            }
        }
    }

    /// <summary>
    /// Bundle of the rotation list, its expiry time and one shop order entry, fixed at
    /// construction.
    /// </summary>
    public class ShopParamData {
        public ShopParamData(List<RotationProductData> rotData, DateTime time, ShopOrderData order) {
            rotationData = rotData;
            expiredTime = time;
            orderData = order;
        }

        public List<RotationProductData> rotationData { get; private set; }
        public DateTime expiredTime { get; private set; }
        public ShopOrderData orderData { get; private set; }
    }
}
