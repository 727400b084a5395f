// Stand-in for the Facebook SDK: Facebook.Unity.AccessToken (the signed-in user's token; there is none, since
// nothing here signs in).
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; internal set; }

        public string UserId { get; internal set; }
    }
}
