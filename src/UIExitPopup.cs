/*
 * The back key's popup where there is no screen to go back to ("ExitPopup": the lobby, the clan home, the boxer's
 * creation, the tutorial fight, the start): OK quits the game (GameManager.Quit); Cancel closes it and runs the
 * caller's ON_CANCEL (the tutorial fight resumes).
 */
public class UIExitPopup : UIPopupActivity
{
	public override void OnCreate(Intent it)
	{
		if (it != null)
		{
			SetOnCancel(it);
		}
	}

	public override void OnClose()
	{
	}

	public override void OnOK()
	{
		base.OnOK();
		GameManager.Quit();
	}
}
