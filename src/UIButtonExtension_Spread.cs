/*
 * Acts as a spread button: a click hides the button and shows its child button root, and
 * HideChildren swaps back unless the static lock is set. CheckCollisionInSubButton sets that lock
 * when the hovered NGUI object is a direct child of the root.
 */
using UnityEngine;

public class UIButtonExtension_Spread : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance, so one sub button setting it blocks HideChildren on all of them.
    /// </summary>
    public static bool   bLock = false;

    [SerializeField] private GameObject _childButtonRoot;
    protected void Awake()
    {
        if (null != _childButtonRoot)
            _childButtonRoot.SetActive(false);
    }

    protected void OnClick()
    {
        if (enabled)
        {
            ShowChildren();
        }
    }

    private void ShowChildren()
    {
        gameObject.SetActive(false);

        if (null != _childButtonRoot)
            _childButtonRoot.SetActive(true);
    }

    public void HideChildren()
    {
        if (bLock) return;

        gameObject.SetActive(true);

        if (null != _childButtonRoot)
            _childButtonRoot.SetActive(false);
    }

    public bool CheckCollisionInSubButton()
    {
        for (int i = 0; i < _childButtonRoot.transform.childCount; i++)
        {
            if (UICamera.hoveredObject == _childButtonRoot.transform.GetChild(i).gameObject)
            {
                if (!bLock)
                    bLock = true;
                
                return true;
            }
        }

        return false;
    }
}
