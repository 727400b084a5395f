namespace Champion
{
	/// <summary>
	/// What shows the popups (UIPopupManager): others follow its popups through these events (the
	/// top menu lifts its overlays above an open popup and puts them back when it closes).
	/// </summary>
	public interface IPopupController
	{
		event PopupEvent onOpen;

		event PopupVoidEvent onClose;
	}
}
