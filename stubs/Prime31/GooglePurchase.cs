// Stand-in for Prime31's Google IAB plugin: Prime31.GooglePurchase (a purchase the store reports: product, payload,
// the store's JSON and its signature).
namespace Prime31
{
    public class GooglePurchase
    {
        public string productId;
        public string developerPayload;
        public string originalJson;
        public string signature;
    }
}
