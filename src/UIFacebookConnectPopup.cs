/// <summary>
/// The invitation to link Facebook ("FacebookConnectPopup", UIRewardBoxOpenPopup.OpenFacebookConnectPopup: once a day,
/// after a box opened, while the game account has no Facebook link): OK links the player's Facebook account to the game
/// account (Facebook.SendRequestLoginFacebook: the Facebook sign-in, then the link), Cancel leaves it.
/// </summary>
public class UIFacebookConnectPopup : UIPopupActivity
{
	public override void OnCreate(Intent it)
	{
		_onOK = () => Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook(null);
	}

	public override void OnClose()
	{
	}
}
