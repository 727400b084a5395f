using UnityEngine;

/// <summary>
/// One tab of a tabbed popup (UITabPopupActivity) or panel (UITabPanelActivity): the host shows it
/// with a parcel (SetParcel) and calls OnEnterPanel, OnLeavePanel when another tab is chosen,
/// OnClose when the host closes, OnRefresh when the shown tab is asked again.
/// </summary>
public abstract class UITabActivity : MonoBehaviour
{
	/// <summary>
	/// The list row the player chose last; the host keeps it in its backup to select it again.
	/// </summary>
	public int SelectItemIndex { get; set; }

	/// <summary>
	/// What the host handed to the tab when it showed it (null for nothing).
	/// </summary>
	public Intent Parcel { get; private set; }

	public void SetParcel(Intent it)
	{
		Parcel = it;
	}

	public abstract void OnEnterPanel();

	public abstract void OnLeavePanel();

	public abstract void OnClose();

	/// <summary>
	/// Shows the tab's data again; by default the tab is left and entered again.
	/// </summary>
	public virtual void OnRefresh()
	{
		OnLeavePanel();
		OnEnterPanel();
	}
}
