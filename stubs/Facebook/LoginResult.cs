// Stand-in for the Facebook SDK: the sign-in's answer (the signed-in user's token, or cancelled).
namespace Facebook.Unity
{
    internal sealed class LoginResult : ILoginResult
    {
        public LoginResult(AccessToken token, bool cancelled)
        {
            AccessToken = token;
            Cancelled = cancelled;
            RawResult = cancelled ? "{\"cancelled\":true}" : "{\"user_id\":\"" + token.UserId + "\"}";
        }

        public AccessToken AccessToken { get; private set; }

        public string Error
        {
            get { return null; }
        }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }
    }
}
