/*
 * Wraps the store component for game code and lets one purchase run at a time. Init creates or
 * reuses the store component, hooks its events and requests product info. Purchase stores the
 * caller's callback through Begin and forwards the request; OnPurchaseResult hands the result
 * back, reports a success and clears the state in End. OnEnterShop passes the game token to the
 * store, or sets a flag so the next Init passes it.
 */
using System;
using System.Collections.Generic;
using Champion;
using Pelvedex.Store.Logic;
using Marlboro.Bill;
using MaldivesUnity.LitJson;
using UnityEngine;
using Marlboro.Xml;

namespace MaldivesUnity
{
    public class MaldivesPurchase : MaldivesBase<MaldivesPurchase>, IResponse
    {
        /// <summary>
        /// True from Begin until End; while it is set, further Purchase calls return without
        /// calling their callback.
        /// </summary>
        public bool isProcessing { get; private set; }

        Pelvedex.Store.Logic.IStoreLogic storeLogic;

        Action<MaldivesResult> onPurchase;

        bool isLogicEnabled;
        /// <summary>
        /// Index of the product being bought, -1 when there is none; a result that arrives at -1 is
        /// forwarded but not reported as a success.
        /// </summary>
        int currentProductIdx = -1;
        bool liveServer = false;

        public event Action<int> PurchaseSucceeded;

        public override void Init(Intent it)
        {
            base.Init(it);

            // The store logic is a component of the controller's object: a new one when that object is gone (a
            // restart of the game drops it, while this instance stays).
            if (storeLogic == null || (storeLogic as UnityEngine.Object) == null)
            {
                storeLogic = StoreLogicFactory.Create(MaldivesUnityController.Instance.gameObject);

                // Handlers are added only when a store component is created, so a reused component
                // is not subscribed twice.
                storeLogic.onRequestProductsInfoOk += OnRequestProductInfoOk;
                storeLogic.onRequestProductsInfoFailed += OnRequestProductInfoFailed;
                storeLogic.onPurchase += OnPurchaseResult;
            }

            storeLogic.RequestProductsInfo();

            // Applies a token request that OnEnterShop received before the store component
            // existed, then clears the flag.
            if (isLogicEnabled) {
                storeLogic.EnableLogic(GameService.gameToken);
                isLogicEnabled = false;
            }
        }

		public void Set(JsonData data){
            if (data != null)
            {
                if(data.ContainsKey("IS_LIVE_SERVER"))
                {
                    // Read only when the key is present; otherwise the previous value stays.
                    liveServer = (bool)data["IS_LIVE_SERVER"];
                }
            }

			OnEnterShop ();
		}

		public void OnEnterShop() {
            if (storeLogic != null) {
                storeLogic.EnableLogic(GameService.gameToken);    
            }
            else {
                // Remembered so that the next Init can enable the store once it exists.
                isLogicEnabled = true;
            }
        }

        public bool NeedRestorePendingPurchasedItem()
        {
            if (storeLogic != null)
            {
                return storeLogic.NeedRestorePendingPurchasedItem();
            }

            return false;
        }

        public void RestorePenidngPurchasedItem(Action onRestoreStart, Action onRestoreSuccess, Action<string> onRestoreFail)
        {
            if (storeLogic != null)
            {
                storeLogic.RestorePenidngPurchasedItem(onRestoreStart, onRestoreSuccess, onRestoreFail);
            }
        }

        void OnRequestProductInfoOk(List<ProductInfo> products)
        {
            // do nothing
        }

        void OnRequestProductInfoFailed(string error)
        {
            // do nothing
        }

        void OnPurchaseResult(MaldivesResult result)
        {
            if (onPurchase != null)
            {
                onPurchase(result);
            }

            // The marketing event and PurchaseSucceeded need a product index, so results not
            // started by Purchase, such as purchases the store component replays from inventory,
            // reach only the callback if one is set.
            if (result.isSuccess && currentProductIdx >= 0)
            {
                var p = storeLogic.GetProductInfo(currentProductIdx);
                if (p != null) {
                    MarketingToolManager.instance.UserAction(MarketingBase.ActionName.Purchase, p);
                } else {
                    // error.
                }

                if (PurchaseSucceeded != null)
                {
                    PurchaseSucceeded(currentProductIdx);
                }
            }

            // Every result, success or failure, ends the current purchase state.
            End();
        }

        public void Purchase(string marketProductId, int productIdx, int packageId, Action<MaldivesResult> callback)
        {
            if (isProcessing)
            {
                return;
            }

            Begin(callback);

            currentProductIdx = productIdx;
            // Requires Init to have created storeLogic.
            storeLogic.Purchase(GameService.gameToken, marketProductId, productIdx, packageId);
        }

        public ProductInfo GetProductInfo(int productId)
        {
            return storeLogic.GetProductInfo(productId);
        }

        /// <summary>
        /// Clears the in-progress state without calling the stored callback.
        /// </summary>
        public void Reset()
        {
            End();
        }

        void Begin(Action<MaldivesResult> callback = null)
        {
            isProcessing = true;
            onPurchase = callback;

            // The wait indicator is used only if one is available; End removes this instance from
            // it.
            if (UIWaitResponse.available)
            {
                UIWaitResponse.instance.Add(this, false);
            }
        }

        void End()
        {
            isProcessing = false;
            onPurchase = null;
            currentProductIdx = -1;

            if (UIWaitResponse.available)
            {
                UIWaitResponse.instance.Remove(this);
            }
        }

        [Obsolete("Use StoreLogic")]
        public static BillGoodsInfo Find(string productId)
        {
            // Kept for old callers; it returns null.
            return null;
        }

        [Obsolete("Use StoreLogic")]
        public static string GetPrice(BillGoodsInfo product)
        {
            return null;
        }
    }
}
