// Stand-in for the Facebook SDK: Facebook.Unity.AppEventParameterName (the SDK's names of app event parameters).
namespace Facebook.Unity
{
    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string Currency = "fb_currency";
        public const string Description = "fb_description";
    }
}
