/*
 * Forwards purchases to the Facebook SDK as app-event purchases; other actions are ignored, and
 * IsValidAction accepts only Purchase. Awake initializes the SDK if needed. UserAction either logs
 * at once or defers LogPurchase to the Init callback while initialization hasn't finished.
 */
using Pelvedex.Store.Logic;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.Marketing
{
    public class FacebookLogTool : MarketingBase
    {
        void Awake()
        {
            if (Facebook.Unity.FB.IsInitialized == false)
            {
                Facebook.Unity.FB.Init(() =>
                {
                    Facebook.Unity.FB.ActivateApp();
                });
            }
        }

        public override void UserAction(ActionName actionName, params object[] args)
        {
            if (actionName != ActionName.Purchase)
            {
                return;
            }

            var product = (args != null && args.Length > 0) ? args[0] as ProductInfo : null;
            if (product == null)
            {
                return;
            }

            // When the SDK isn't ready, Init is started again and the purchase is logged from its
            // callback rather than dropped.
            if (Facebook.Unity.FB.IsInitialized == false)
            {
                Facebook.Unity.FB.Init(() =>
                {
                    LogPurchase(product);
                });
            }
            else
            {
                LogPurchase(product);
            }
        }

        void LogPurchase(ProductInfo product)
        {
            // Rechecked because the Init-callback path also lands here; if the SDK is still not
            // initialized, the purchase is silently dropped.
            if (Facebook.Unity.FB.IsInitialized == false)
            {
                return;
            }

            if (product == null)
            {
                return;
            }

            var logPrice = 0f;
            // A price that doesn't parse leaves logPrice at 0, and the purchase is still logged
            // with that amount.
            var isParsed = float.TryParse(product.priceValue, out logPrice);

            var logParams = new Dictionary<string, object>();
            logParams.Add(Facebook.Unity.AppEventParameterName.ContentID, product.marketProductId);
            logParams.Add(Facebook.Unity.AppEventParameterName.Description, product.description);

            Facebook.Unity.FB.ActivateApp();

            Facebook.Unity.FB.LogPurchase(logPrice, product.priceCurrency, logParams);
        }

        public override bool IsValidAction(ActionName actionName)
        {
            return (actionName == ActionName.Purchase);
        }
    }
}
