namespace Champion.UI
{
	/// <summary>
	/// Raised with the panel that has just been shown or is being hidden.
	/// </summary>
	public delegate void PanelEvent(UIPanelActivity panel);
}
