/*
 * Runs in-app billing on Google Play through the GoogleIAB plugin and checks each purchase with
 * the game server. Product info joins the server's product list with the market's SKU details
 * after an inventory query. A purchase first gets an order number from the server, then goes to
 * the market with that number as payload; its receipt is then sent to the server and the item
 * consumed. Purchases that an inventory query reports go through the same server step, and any
 * that arrive before a game token exists wait for EnableLogic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Marlboro.Bill;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using Prime31;
using UnityEngine;
using Marlboro;
using Marlboro.Xml;
using Pelvedex.Store.Server;

namespace Pelvedex.Store.Logic
{
    public class StoreLogic : MonoBehaviour, IStoreLogic
    {
        /// <summary>
        /// Must be set before RequestProductsInfo, Purchase or any purchase event;
        /// StoreLogicFactory sets it when it adds the component.
        /// </summary>
        public IStoreServer iStoreServer { private get; set; }

        List<ProductInfo> productsInfo;
        List<Marlboro.Shop.InAppPurchaseData> serverProductsInfo;
        /// <summary>
        /// True when the next inventory result should rebuild productsInfo; a requery after
        /// resuming from pause clears it, so that requery only handles owned purchases.
        /// </summary>
        bool didQueryInventoryForProductsInfo;
        /// <summary>
        /// Market ids whose server step failed; the next consume success for each is swallowed
        /// once, so no success follows the error already sent.
        /// </summary>
        HashSet<string> errorProductIds = new HashSet<string>();
        /// <summary>
        /// Market purchases that arrived while no game token was known; EnableLogic flushes them.
        /// </summary>
        List<GooglePurchase> pendingTransactions =  new List<GooglePurchase>(); 
        string latestGameToken;
        /// <summary>
        /// Market id of the purchase in progress. Inventory results skip it so it is not sent to
        /// the server twice, and OnPurchaseEnd clears it after any result.
        /// </summary>
        string purchasingProductId;

        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check,
        /// unlike onPurchase.
        /// </summary>
        public event RequestProductsInfoOk onRequestProductsInfoOk = (a) => {};
        public event ReqeustProductsInfoFailed onRequestProductsInfoFailed = (a) => {};
        public event Action<MaldivesResult> onPurchase;

        public void EnableLogic(string gameToken) 
        {
            latestGameToken = gameToken;
            // Held transactions go through the server step in arrival order, then the list is
            // emptied.
            foreach (var t in pendingTransactions) {
                PurchaseStep3Impl(t);
            }
            pendingTransactions.Clear();
        }
            

        public void RequestProductsInfo()
        {
            // A cached, non-empty product list is returned at once; a missing or empty one
            // triggers a new fetch.
            if (!NeedToFetchProductsInfo())
            {
                onRequestProductsInfoOk(productsInfo);
                return;
            }

            iStoreServer.GetProducts((bool ok, GetProductsResponse res) => {
                if (!ok)
                {
                    onRequestProductsInfoFailed("Failed to Get Products Info");
                    return;
                }

                serverProductsInfo = res.serverProductInfoList;

                didQueryInventoryForProductsInfo = true;
                // The product list is delivered later, by the inventory-succeeded handler.
                QueryInventory();
            });
        }

        public void Purchase(string gameToken, string marketProductId, int productIdx, int packagedId)
        {
            latestGameToken = gameToken;
            purchasingProductId = marketProductId;

            GetPurchaseIdRequest param = new GetPurchaseIdRequest();
            param.gameToken = gameToken;
            param.marketProductId = marketProductId;
            param.productIdx = productIdx;
            param.packageId = packagedId;

            // Price and currency come from cached product info and stay unset when the index is
            // not found.
            var p = GetProductInfo(productIdx);
            if (p != null) {
                param.price = p.priceValue;
                param.currencyCode = p.priceCurrency;
            }

            iStoreServer.GetPurchaseId(param, (MaldivesResult result, JsonData ack) => {
                if (!result.isSuccess) {

                    if (onPurchase != null) {
                        onPurchase(result);
                    }

                    return;
                }
                // The server's ORDER_SEQ becomes the developer payload, which PurchaseStep3Impl
                // reads back as purchaseId.
                var purchaseId = (long)ack["ORDER_SEQ"];
                GoogleIAB.purchaseProduct(marketProductId, purchaseId.ToString());

            });

        }

        void QueryInventory()
        {
            // Server rows without a market id are left out of the query.
            var marketProductIds = serverProductsInfo.Select(x => x.GooglePlay_InAppID).Where(p => !string.IsNullOrEmpty(p)).ToArray();
            GoogleIAB.queryInventory(marketProductIds);
        }
        public ProductInfo GetProductInfo(int productId)
        {
            if (productsInfo == null)
            {
                return null;
            }
            // Matches on the server's product index, not on the market id; returns null before
            // product info has been built.
            return productsInfo.Find(p => p.productIdx == productId);
        }

        void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                // On resume, owned purchases are queried again without rebuilding product info.
                didQueryInventoryForProductsInfo = false;
                QueryInventory();
            }
        }

        void OnEnable()
        {
            // Handlers are attached on enable and removed on disable, so a disabled component
            // receives no market events.
            GoogleIAB.init(string.Empty);
            GoogleIAB.setAutoVerifySignatures(false);

            GoogleIABManager.billingSupportedEvent += GoogleIABManager_billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += GoogleIABManager_billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += GoogleIABManager_queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += GoogleIABManager_queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += GoogleIABManager_purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += GoogleIABManager_purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += GoogleIABManager_consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += GoogleIABManager_consumePurchaseFailedEvent;

            // OnPurchaseEnd runs for every result raised through onPurchase.
            onPurchase += OnPurchaseEnd;
        }

        void OnDisable()
        {
            GoogleIAB.unbindService();

            GoogleIABManager.billingSupportedEvent -= GoogleIABManager_billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= GoogleIABManager_billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= GoogleIABManager_queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= GoogleIABManager_queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent -= GoogleIABManager_purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= GoogleIABManager_purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= GoogleIABManager_consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= GoogleIABManager_consumePurchaseFailedEvent;

            onPurchase -= OnPurchaseEnd;
        }

        void OnPurchaseEnd(MaldivesResult result)
        {
            purchasingProductId = string.Empty;
        }

        #region GoogleIABManager Listener

        void GoogleIABManager_billingSupportedEvent()
        {
        }

        void GoogleIABManager_billingNotSupportedEvent(string error)
        {
        }

        void GoogleIABManager_queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            Utils.logObject(purchases);
            Utils.logObject(skus);

            // Only a query started by RequestProductsInfo rebuilds and announces productsInfo.
            if (didQueryInventoryForProductsInfo)
            {
                productsInfo = CreateProductsInfo(serverProductsInfo, skus);
                onRequestProductsInfoOk(productsInfo);
            }

            // Each purchase the market reports, other than the one in progress, is handled as a
            // new success: it is sent to the server and then consumed.
            if (purchases.Count > 0) {
                foreach (var purchase in purchases) {
                    if (purchase.productId == purchasingProductId) {
                        continue;
                    }
                    GoogleIABManager_purchaseSucceededEvent(purchase);
                }
            }
        }

        void GoogleIABManager_queryInventoryFailedEvent(string error)
        {
 
            // An inventory failure is reported only for a product-info request; a requery after
            // resume fails silently.
            if (didQueryInventoryForProductsInfo)
            {
                onRequestProductsInfoFailed(error);
                return;
            }
        }

        void GoogleIABManager_purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
        {
        }

        void GoogleIABManager_purchaseSucceededEvent(GooglePurchase purchase)
        {
            // info-> 구매시 게임진입이 안된 상태라면 구매 토큰을 아이디와 함께 저장해둔다.
            // info-> 진입 처리 이후 게임토큰을 활용하여 구글 픽업을 처리하도록 한다.
            if (string.IsNullOrEmpty(latestGameToken)) {
                pendingTransactions.Add(purchase);
            } else {
                PurchaseStep3Impl(purchase);    
            }
        }

        void PurchaseStep3Impl(GooglePurchase purchase) {
            // Looks up the table row for the market id to get the server's product id.
            var product = BaseTable<int, Marlboro.Shop.InAppPurchaseData, Marlboro.Shop.InAppPurchaseContainer,
                Marlboro.Shop.InAppPurchaseTable>.Instance.Get(purchase.productId);

            var param = new Marlboro.Bill.PurchaseRequestParam();
            param.productMarketId = purchase.productId;
            param.productId = product.ProductID;
            // The payload holds the order number that Purchase passed to the market.
            param.purchaseId = Convert.ToInt64(purchase.developerPayload);
            param.receipt = purchase.originalJson;
            param.signature = purchase.signature;

            iStoreServer.Purchase(param, (MaldivesResult result, JsonData ack) => {
                // On a server error, the error is sent first, the market id is marked, and the
                // item is consumed when NeedConsumeOnPurchaseError allows it.
                if (!result.isSuccess) {
                    if (onPurchase != null) {
                        onPurchase(result);
                    }
                    errorProductIds.Add(purchase.productId);
                    if (NeedConsumeOnPurchaseError(result)) {
                        GoogleIAB.consumeProduct(purchase.productId);
                    }
                    return;
                }
                // On server success the item is consumed; the success result is sent later, by the
                // consume-succeeded handler.
                GoogleIAB.consumeProduct(purchase.productId);
            });
        }

        bool NeedConsumeOnPurchaseError(MaldivesResult result) {
            // Returns true for every result, so a failed server step always consumes the item.
            return true;
        }

        void GoogleIABManager_purchaseFailedEvent(string error, int response)
        {
            if (onPurchase != null)
            {
                MaldivesResult result = null;
                // Three response values each get their own client error code, and any other value
                // gets the general connecting error; the raw value is added as ERROR_CODE.
                switch (response) {
                    case -1005 : result = MaldivesResult.CreateError(Consts.ClientErrorResultCode.InAppPurchaseCancel, error); break;
                    case -1002 : result = MaldivesResult.CreateError(Consts.ClientErrorResultCode.GoogleIabConnectingError_GPM1002, error); break;
                    case 7 : result = MaldivesResult.CreateError(Consts.ClientErrorResultCode.GoogleIabConnectingError_GP7, error); break;
                    default: result = MaldivesResult.CreateError(Consts.ClientErrorResultCode.GoogleIabConnectingError, error); break;
                }

                JsonData data = new JsonData ();
                data.AddObject<int>("ERROR_CODE", response);
                result.SetData (data);

                onPurchase(result);
            }
        }

        void GoogleIABManager_consumePurchaseSucceededEvent(GooglePurchase purchase)
        {
            // A consume that follows a server error sends nothing, because the error was already
            // reported; the mark is removed, so the next consume of that id reports success.
            if (errorProductIds.Contains(purchase.productId)) {
                errorProductIds.Remove(purchase.productId);
                return;
            }
            var result = MaldivesResult.CreateSuccess();
            if (onPurchase != null)
            {
                JsonData data = new JsonData ();
                // The result names the purchased market id under INAPP_ID.
                data.AddObject<string>("INAPP_ID", purchase.productId);
                result.SetData (data);
                onPurchase(result);
            }
        }

        void GoogleIABManager_consumePurchaseFailedEvent(string error)
        {
            if (onPurchase != null)
            {
                var result = MaldivesResult.CreateError(Consts.ClientErrorResultCode.GoogleIabConnectingError, error);
                onPurchase(result);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing; pending purchases are picked up instead by inventory queries and
        /// EnableLogic.
        /// </summary>
        public void RestorePenidngPurchasedItem(Action onRestoreStart, Action onRestoreSuccess, Action<string> onRestoreFail)
        {
        }

        public bool NeedRestorePendingPurchasedItem()
        {
            return false;
        }


        private bool NeedToFetchProductsInfo()
        {
            return productsInfo == null || productsInfo.Count == 0;
        }

        private static List<ProductInfo> CreateProductsInfo(List<Marlboro.Shop.InAppPurchaseData> serverProductsInfo, List<GoogleSkuInfo> googleProductsInfo)
        {
            // Inner join of market SKUs with server rows on the market id: a SKU or row with no
            // partner is dropped, and a SKU that matches two rows gives two entries. Prices in
            // micros become a two-decimal string; for example, 1990000 gives "1.99".
            var products = googleProductsInfo
                .Join(
                    serverProductsInfo,
                    googleProduct => googleProduct.productId,
                    serverProduct => serverProduct.GooglePlay_InAppID,
                    (googleProduct, serverProduct) => new ProductInfo{
                        marketProductId = googleProduct.productId,
                        productIdx = serverProduct.ProductID,
                        title = googleProduct.title,
                        description = googleProduct.description,
                        price = googleProduct.price,
                        priceValue = (googleProduct.priceAmountMicros / 1000000f).ToString("0.00"),
                        priceCurrency = googleProduct.priceCurrencyCode,
                }).ToList();

            return products;
        }
    }
}
