// Stand-in for the Facebook SDK: Facebook.Unity.AccessToken (the signed-in user's token: none until the player signs
// in by the SDK's dialog).
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; internal set; }

        public string UserId { get; internal set; }
    }
}
