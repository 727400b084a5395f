namespace MaldivesUnity.Util
{
	/// <summary>
	/// Android's key codes (KeyEvent.KEYCODE_*) of the keys a web view reports.
	/// </summary>
	public enum AndroidKeyCode
	{
		Back = 4,
		Escape = 111,
	}
}
