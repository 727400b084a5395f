namespace Champion.UI
{
	/// <summary>
	/// What shows the panels (UIPanelManager): others follow the panel changes through these events.
	/// </summary>
	public interface IPanelController
	{
		event PanelEvent onEnter;

		event PanelEvent onExit;
	}
}
