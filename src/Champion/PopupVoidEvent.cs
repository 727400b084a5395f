namespace Champion
{
	/// <summary>
	/// Raised when a popup has closed.
	/// </summary>
	public delegate void PopupVoidEvent();
}
