namespace Champion
{
	/// <summary>
	/// Raised with the popup that has just opened.
	/// </summary>
	public delegate void PopupEvent(UIPopupActivity popup);
}
