// Stand-in for NGUI: NGUITools (helpers over objects: adding children from prefabs, activation as NGUI does it,
// finding components above, the camera that draws a layer, widget colliders, layers, the screen's size).
using UnityEngine;

public static class NGUITools
{
    public static Vector2 screenSize
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    // Activates the object (and, in compatibility mode, its children when none of them is active) or deactivates it.
    public static void SetActive(GameObject go, bool state)
    {
        SetActive(go, state, true);
    }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go == null)
            return;
        if (state)
        {
            Activate(go.transform, compatibilityMode);
            CallCreatePanel(go.transform);
        }
        else
        {
            go.SetActive(false);
        }
    }

    private static void Activate(Transform t, bool compatibilityMode)
    {
        t.gameObject.SetActive(true);
        if (compatibilityMode)
        {
            for (int i = 0, imax = t.childCount; i < imax; ++i)
            {
                if (t.GetChild(i).gameObject.activeSelf)
                    return;
            }
            for (int i = 0, imax = t.childCount; i < imax; ++i)
                Activate(t.GetChild(i), true);
        }
    }

    private static void CallCreatePanel(Transform t)
    {
        UIWidget w = t.GetComponent<UIWidget>();
        if (w != null)
            w.CreatePanel();
        for (int i = 0, imax = t.childCount; i < imax; ++i)
            CallCreatePanel(t.GetChild(i));
    }

    // A copy of the prefab under the parent, placed at the parent's origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // A new empty object under the parent, at its origin, on its layer.
    public static GameObject AddChild(GameObject parent, bool undo)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // A new object under the parent with a component of the type, named after the type (less NGUI's "UI").
    public static T AddChild<T>(GameObject parent, bool undo) where T : Component
    {
        GameObject child = AddChild(parent, undo);
        string name = typeof(T).Name;
        if (name.StartsWith("UI"))
            name = name.Substring(2);
        child.name = name;
        return child.AddComponent<T>();
    }

    public static void Destroy(Object obj)
    {
        if (obj == null)
            return;
        if (obj is Transform)
            obj = ((Transform)obj).gameObject;
        GameObject go = obj as GameObject;
        if (go != null)
            go.transform.SetParent(null);
        Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
            return null;
        return FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
                return comp;
        }
        return null;
    }

    // The camera that draws the layer: a UI camera first, then the main camera, then any other.
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        for (int i = 0; i < UICamera.list.size; ++i)
        {
            UICamera uc = UICamera.list.buffer[i];
            if (uc == null)
                continue;
            Camera cam = uc.cachedCamera;
            if (cam != null && (cam.cullingMask & layerMask) != 0)
                return cam;
        }
        Camera main = Camera.main;
        if (main != null && (main.cullingMask & layerMask) != 0)
            return main;
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam != null && cam.enabled && (cam.cullingMask & layerMask) != 0)
                return cam;
        }
        return null;
    }

    // A box collider fitted to the widgets of the object.
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        return AddWidgetCollider(go, false);
    }

    public static BoxCollider AddWidgetCollider(GameObject go, bool considerInactive)
    {
        if (go == null)
            return null;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
            box = go.AddComponent<BoxCollider>();
        UpdateWidgetCollider(box, considerInactive);
        return box;
    }

    public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
    {
        if (box == null)
            return;
        GameObject go = box.gameObject;
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
        {
            Vector3[] corners = w.localCorners;
            box.center = (corners[0] + corners[2]) * 0.5f;
            box.size = new Vector3(corners[2].x - corners[0].x, corners[2].y - corners[0].y, 0f);
        }
        else
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, considerInactive);
            box.center = b.center;
            box.size = new Vector3(b.size.x, b.size.y, 0f);
        }
    }

    // The widgets under the object look for their panel again.
    public static void MarkParentAsChanged(GameObject go)
    {
        if (go == null)
            return;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
            w.ParentHasChanged();
    }

    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }
}
