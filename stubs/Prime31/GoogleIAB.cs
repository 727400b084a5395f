// Stand-in for Prime31's Google IAB plugin: Prime31.GoogleIAB (the Play store's billing calls). The store stand-in
// sells nothing and takes no payment: it knows no product, owns none for the player, and answers every purchase
// "item unavailable", so nothing is ever paid. Its answers come through GoogleIABManager's events on a later frame,
// as the store's do.
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIAB
    {
        private const int ResultItemUnavailable = 4;
        private const int ResultItemNotOwned = 8;

        private static bool bound;

        public static bool autoVerifySignatures { get; private set; }

        public static void init(string publicKey)
        {
            bound = true;
            GoogleIABManager.Post(() => GoogleIABManager.RaiseBillingSupported());
        }

        public static void setAutoVerifySignatures(bool shouldVerify)
        {
            autoVerifySignatures = shouldVerify;
        }

        public static void unbindService()
        {
            bound = false;
        }

        // The player owns nothing, and the store knows none of the products asked for.
        public static void queryInventory(string[] skus)
        {
            if (!bound)
            {
                GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventoryFailed("Billing service is not bound (call init first)"));
                return;
            }
            GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>()));
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (!bound)
            {
                GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("Billing service is not bound (call init first)", -1001));
                return;
            }
            GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("Item unavailable: " + sku, ResultItemUnavailable));
        }

        public static void consumeProduct(string sku)
        {
            GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku + " (response " + ResultItemNotOwned + ")"));
        }
    }
}
