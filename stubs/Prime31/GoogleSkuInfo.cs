// Stand-in for Prime31's Google IAB plugin: Prime31.GoogleSkuInfo (a product's details from the store).
namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string productId;
        public string title;
        public string description;
        public string price;
        public long priceAmountMicros;
        public string priceCurrencyCode;
    }
}
