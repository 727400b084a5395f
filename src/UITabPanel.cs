/*
 * Base for panels that UITabPopup shows one at a time; the popup sets SharedRootPopup and calls
 * the protected methods by SendMessage.
 */
using UnityEngine;

public abstract class UITabPanel : MonoBehaviour
{
    public int SelectItemIndex { get; set; }
    public int SelectTabIndex { get; set; }
    public UITabPopup SharedRootPopup { get; set; }

    protected virtual void OnCreateCompleted() { }
    public virtual Intent GetBackUpData() { return null; }

    protected abstract void OnEnterPanel(Intent intent);
    protected abstract void OnLeavePanel();
    protected abstract void OnClose();
}
