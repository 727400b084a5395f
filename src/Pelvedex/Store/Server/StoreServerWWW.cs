/*
 * Talks to the game server on behalf of the store. Product lists come from a local table at once,
 * while order-number requests, receipt checks and cancels are sent as packets. On success, shop or
 * profile data are refreshed from the reply before the caller's callback runs, and the callback
 * also runs on failure.
 */
using System;
using System.Linq;
using Champion.Util;
using Marlboro;
using Marlboro.Bill;
using Marlboro.Shop;
using Marlboro.Xml;
using MaldivesUnity.LitJson;
using MaldivesUnity;
using UnityEngine;

namespace Pelvedex.Store.Server
{
    public class StoreServerWww : IStoreServer
    {

        /// <summary>
        /// Raised after a verified purchase with the market id, or "Unknown" when the table has no
        /// row, and the numeric product id.
        /// </summary>
        public event Action<string, string> logPurchaseSuccess;

        public void GetProducts(GetProductsCallback callback)
        {
            var response = new GetProductsResponse();
            // The callback runs before GetProducts returns and always reports success.
            response.serverProductInfoList = BaseTable<int, InAppPurchaseData, InAppPurchaseContainer, InAppPurchaseTable>.Items.Values.ToList();

            if (callback != null)
            {
                callback(true, response);
            }
        }

        public void GetPurchaseId(GetPurchaseIdRequest param, GetPurchaseIdCallback callback)
        {
            var request = new JsonData(); 
            request["STORE_ID"] = param.gameToken;
            request["PRODUCT_ID"] = param.marketProductId;
            request["PRODUCT_NO"] = param.productIdx;
			request["SELECT_CRM_PACKAGE_ID"] = param.packageId;
            request["CURRENCY"] = param.currencyCode;
            // Price and currency stay unset when StoreLogic had no product info for the index.
            request["REAL_CASH"] = param.price;

            var path = "Bill/RequestPurchasable";

            MaldivesUnityController.Instance.SendPacket(path, request, (result, req, ack) => {

                if (result.isSuccess) {
                    // The reply also carries ORDER_SEQ, which StoreLogic passes to the market as
                    // payload.
                    MonoSingleton<PCDataManager>.instance.RefreshShop(ack);
                }

                if (callback != null)
                    callback(result, ack);

                return;
            });
        }

        public void Purchase(PurchaseRequestParam param, PurchaseCallback callback)
        {
            param.market = Configuration.Market;
            // A round trip through JSON text turns the parameter object, with its market now set,
            // into a JsonData request.
            var request = JsonMapper.ToObject(JsonMapper.ToJson(param));

            var path = "Bill/PurchaseIab";

            MaldivesUnityController.Instance.SendPacket(path, request, (result, req, ack) => {

                if (result.isSuccess) {

                    if (logPurchaseSuccess != null) {

                        var market = Configuration.Market;

                        var product = BaseTable<int, InAppPurchaseData, InAppPurchaseContainer, InAppPurchaseTable>.Instance.Get(param.productId);

                        string productIdString = "Unknown";
                        string productId = param.productId.ToString();

                        if (product != null) {
                            productIdString = product.GooglePlay_InAppID;
                        }

                        logPurchaseSuccess(productIdString, productId);
                    }

                    // Profile, subscription, purchase list, period products and staff info are all
                    // refreshed from the same reply before the callback runs.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                    MonoSingleton<GameItemManager>.instance.SetSubscriptionStatus(ack);
                    MonoSingleton<GameItemManager>.instance.SetPurchaseinfoList(ack);
                    ShopService.RefreshPeriodProduct(ack, null);
                    StaffService.RefreshStaffInfo(ack);
                }

                if (callback != null)
                    callback(result, ack);

                return;
            });
        }

        public void PurchaseCancel(PurchaseRequestParam param, CancelPurchaseCallback callback)
        {
            var request = new JsonData(); 
            // Cancels by order number only.
            request["ORDER_SEQ"] = param.purchaseId;

            MaldivesUnityController.Instance.SendPacket("Bill/RequestPurchaseCancel", request, (result, req, ack) => {
                if (callback != null)
                    callback(result, ack);

                return;
            });
        }
    }
}
