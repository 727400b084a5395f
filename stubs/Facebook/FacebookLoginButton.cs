// Stand-in for the Facebook SDK: the Sign in button of its sign-in dialog (a tap signs in with the id typed).
using UnityEngine;

namespace Facebook.Unity
{
    internal sealed class FacebookLoginButton : MonoBehaviour
    {
        private void OnClick()
        {
            FacebookLoginDialog dialog = GetComponentInParent<FacebookLoginDialog>();
            if (dialog != null)
                dialog.SignIn();
        }
    }
}
