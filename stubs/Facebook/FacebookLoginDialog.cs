// Stand-in for the Facebook SDK: its sign-in dialog, an object on the device's screen over the game ("FacebookLogin").
// The player types the Facebook account's user id into its UserId field and taps SignIn: the SDK's login answers
// with a token for that user. The back key cancels it (the SDK's cancel). It makes up no id: Sign in without one
// answers nothing and the dialog stays.
using UnityEngine;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
    internal sealed class FacebookLoginDialog : NativeDialog
    {
        private FacebookDelegate<ILoginResult> callback;
        private UIInput userId;
        private bool answered;

        internal static void Show(FacebookDelegate<ILoginResult> callback)
        {
            GameObject dialog = new GameObject("FacebookLogin");
            Object.DontDestroyOnLoad(dialog);
            FacebookLoginDialog login = dialog.AddComponent<FacebookLoginDialog>();
            login.callback = callback;
            GameObject field = new GameObject("UserId");
            field.transform.SetParent(dialog.transform, false);
            login.userId = field.AddComponent<UIInput>();
            GameObject button = new GameObject("SignIn");
            button.transform.SetParent(dialog.transform, false);
            button.AddComponent<FacebookLoginButton>();
            Player.Output.WriteLine("Facebook: sign in [UserId] [SignIn]");
        }

        internal void SignIn()
        {
            string id = userId.value;
            if (string.IsNullOrEmpty(id))
            {
                Player.Output.WriteLine("Facebook: type the account's user id first");
                return;
            }
            AccessToken token = new AccessToken();
            token.UserId = id;
            AccessToken.CurrentAccessToken = token;
            Answer(new LoginResult(token, false));
        }

        private void Answer(LoginResult result)
        {
            if (answered)
                return;
            answered = true;
            Destroy(gameObject);
            Player.Output.WriteLine("Facebook: " + (result.Cancelled ? "sign-in cancelled" : "signed in as " + result.AccessToken.UserId));
            if (callback != null)
                callback(result);
        }

        protected override void OnBackKey()
        {
            Answer(new LoginResult(null, true));
        }
    }
}
