namespace Champion
{
	/// <summary>
	/// When a notification indicator's mark goes away: once it has been shown, or once it has been
	/// tapped (flags: both may be set).
	/// </summary>
	[System.Flags]
	public enum ResetFlag
	{
		None = 0,
		Show = 1,
		Click = 2,
	}
}
