/*
 * Reports game actions to the Adjust attribution SDK. Awake configures and starts the SDK from the
 * shared settings asset, and the IsValidAction and UserAction overrides of MarketingBase turn an
 * ActionName into an Adjust event. Both go through GetEventToken, so an action is reportable only
 * when it has an entry in the token table. Purchases also carry revenue and the product index.
 */
using UnityEngine;
using System.Collections.Generic;
using com.adjust.sdk;
using Pelvedex.Store.Logic;

public class AdjustTool : MarketingBase
{
    /// <summary>
    /// Maps each reportable action to its Adjust event token; an action missing here makes
    /// IsValidAction return false.
    /// </summary>
    private Dictionary<ActionName, string> eventTokens = new Dictionary<ActionName, string>()
    {
        { ActionName.Login, "ADJUST_EVENT_TOKEN_LOGIN" },
        { ActionName.Nickname, "ADJUST_EVENT_TOKEN_NICKNAME" },
        { ActionName.TutorialStart, "ADJUST_EVENT_TOKEN_TUTORIAL_START" },
        { ActionName.TutorialEnd, "ADJUST_EVENT_TOKEN_TUTORIAL_END" },
        { ActionName.Purchase, "ADJUST_EVENT_TOKEN_PURCHASE" },
		{ ActionName.RESOURCE_CHECK, "ADJUST_EVENT_TOKEN_RESOURCE_CHECK" },
        { ActionName.RESOURCE_DOWNLOAD, "ADJUST_EVENT_TOKEN_RESOURCE_DOWNLOAD" },
		{ ActionName.TUTORIAL_CONTROL, "ADJUST_EVENT_TOKEN_TUTORIAL_CONTROL" },
		{ ActionName.League_01, "ADJUST_EVENT_TOKEN_LEAGUE_01" },
		{ ActionName.League_02, "ADJUST_EVENT_TOKEN_LEAGUE_02" },
		{ ActionName.League_03, "ADJUST_EVENT_TOKEN_LEAGUE_03" },
		{ ActionName.Story_1_1, "ADJUST_EVENT_TOKEN_STORY_1_1" },
		{ ActionName.Story_2_1, "ADJUST_EVENT_TOKEN_STORY_2_1" }
    };

    void Awake()
    {
        var settings = Champion.AdjustSettings.Instance;

        var environment = AdjustEnvironment.Production;
        var logLevel = AdjustLogLevel.Info;

        AdjustConfig adjustConfig = new AdjustConfig(settings.AppToken, environment);
        adjustConfig.setLogLevel(logLevel);
        // Events are not sent while the app is in the background and are not buffered, and a
        // deferred deep link is launched automatically.
        adjustConfig.setSendInBackground(false);
        adjustConfig.setEventBufferingEnabled(false);
        adjustConfig.setLaunchDeferredDeeplink(true);

        if (settings.UseAppSecret)
        {
            adjustConfig.setAppSecret(settings.SecretId, settings.Info1, settings.Info2, settings.Info3, settings.Info4);
        }

        Adjust.start(adjustConfig);
    }

    public override bool IsValidAction(ActionName actionName)
    {
        var eventToken = GetEventToken(actionName);
        return string.IsNullOrEmpty(eventToken) == false;
    }

    public override void UserAction(ActionName actionName, params object[] args)
    {
        AdjustEvent ae = new AdjustEvent(GetEventToken(actionName));

        if (ae != null)
        {
            if (actionName == ActionName.Purchase)
            {
                var product = (args != null && args.Length > 0) ? args[0] as ProductInfo : null;
                if (product != null)
                {
                    // If priceValue doesn't parse, price stays 0 and the event is still sent with
                    // revenue 0 in priceCurrency.
                    double price = 0;
                    double.TryParse(product.priceValue, out price);
                    ae.setRevenue(price, product.priceCurrency);
                    ae.addPartnerParameter("ProductName", product.productIdx.ToString());
                }
            }

            Adjust.trackEvent(ae);
        }
    }

    string GetEventToken(ActionName actionName)
    {
        string eventToken = string.Empty;
        // When the action has no entry, TryGetValue sets eventToken to null, replacing the
        // empty-string start value.
        eventTokens.TryGetValue(actionName, out eventToken);
        return eventToken;
    }
}
