// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: GoogleMobileAds.Api.AdRequest and its Builder (a request
// for an ad; it carries nothing the stand-in needs).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
