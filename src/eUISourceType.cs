/// <summary>
/// The folders of the UI prefabs (Constants.GetPrefabPath): prefabs/ui/listitems, panel, popups,
/// toasts, uiitems.
/// </summary>
public enum eUISourceType
{
	LISTITEM,
	PANEL,
	POPUP,
	TOAST,
	UIITEM,
}
