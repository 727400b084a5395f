namespace Champion.Advertisement
{
	/// <summary>
	/// Where an editor run takes its login id from (Configuration.Editor.LoginType): the platform's own
	/// sign-in, the guest id kept in the editor's prefs, or the machine's name as a guest id.
	/// </summary>
	public enum EditorGlobalAuthSource
	{
		Platform = 0,
		Guest = 1,
		GuestIdFromMachineName = 2,
	}
}
