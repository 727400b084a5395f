// Stand-in for NGUI: UICamera (the UI's event system: the touch being handled, the hovered and selected objects,
// the UI camera, a raycast into the UI's colliders, and the notifications NGUI sends). It is the device's finger,
// keyboard and screen too: Awake (and UIRoot's) sets the player's hooks:
//   tap    (a name, or a touch lifted where it was put down on a collider) OnPress(true), OnSelect, OnPress(false), OnClick (OnDoubleClick on a quick second tap) to the tapped
//          object itself, with currentTouch, current, hoveredObject and selectedObject set as NGUI sets them; an
//          object whose collider is off (a disabled button) gets nothing, as NGUI's raycast would not reach it;
//   type   a UIInput gets the text (selected, value set, submitted, deselected); a UIPopupList picks the item;
//   screen each visible panel in depth order, its visible labels' text and its buttons (UIButton, UIToggle,
//          UIInput, UIPopupList, UIEventListener, UIEventTrigger, or a collider with an OnClick or OnPress
//          handler), indented by the buttons they are in; `<name>#<n>` in a command is the n-th button of that
//          name in this order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme
    {
        Mouse,
        Touch,
        Controller,
    }

    public enum ClickNotification
    {
        None,
        Always,
        BasedOnDelta,
    }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float pressTime = 0f;
        public float clickTime = 0f;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool touchBegan = true;
        public bool pressStarted = false;
        public bool dragStarted = false;
    }

    public static BetterList<UICamera> list = new BetterList<UICamera>();

    public static ControlScheme currentScheme = ControlScheme.Touch;
    public static MouseOrTouch currentTouch = null;
    public static int currentTouchID = -100;
    public static UICamera current = null;
    public static Camera currentCamera = null;

    public LayerMask eventReceiverMask = -1;

    private static GameObject mHover;
    private static GameObject mSelected;
    private static GameObject mLastClicked;
    private static float mLastClickTime = -10f;
    private static int mNotifying = 0;

    private Camera mCam;

    public Camera cachedCamera
    {
        get
        {
            if (mCam == null)
                mCam = GetComponent<Camera>();
            return mCam;
        }
    }

    // The first enabled UI camera: the one that handles events.
    public static UICamera eventHandler
    {
        get
        {
            for (int i = 0; i < list.size; ++i)
            {
                UICamera cam = list.buffer[i];
                if (cam == null || !cam.enabled || !NGUITools.GetActive(cam.gameObject))
                    continue;
                return cam;
            }
            return null;
        }
    }

    public static Camera mainCamera
    {
        get
        {
            UICamera handler = eventHandler;
            return handler != null ? handler.cachedCamera : null;
        }
    }

    public static GameObject hoveredObject
    {
        get { return mHover != null ? mHover : null; }
        set { mHover = value; }
    }

    // The selected object: the one that has the focus; a change sends it OnSelect(false) and the new one OnSelect(true).
    public static GameObject selectedObject
    {
        get { return mSelected != null ? mSelected : null; }
        set
        {
            if (mSelected == value)
                return;
            GameObject before = mSelected;
            mSelected = value;
            if (before != null)
                Notify(before, "OnSelect", false);
            if (value != null && mSelected == value)
                Notify(value, "OnSelect", true);
        }
    }

    public static bool IsHighlighted(GameObject go)
    {
        return go != null && hoveredObject == go;
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (mNotifying > 10)
            return;
        if (NGUITools.GetActive(go))
        {
            ++mNotifying;
            try
            {
                go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
            }
            finally
            {
                --mNotifying;
            }
        }
    }

    // Whether a collider of the UI lies under the screen position; the one drawn on top becomes the hovered object.
    public static bool Raycast(Vector3 inPos)
    {
        for (int i = 0; i < list.size; ++i)
        {
            UICamera cam = list.buffer[i];
            if (cam == null || !cam.enabled || !NGUITools.GetActive(cam.gameObject))
                continue;
            Camera c = cam.cachedCamera;
            if (c == null)
                continue;
            Vector3 vp = c.ScreenToViewportPoint(inPos);
            if (vp.x < 0f || vp.x > 1f || vp.y < 0f || vp.y > 1f)
                continue;
            int mask = c.cullingMask & cam.eventReceiverMask;
            GameObject best = null;
            int bestDepth = int.MinValue;
            // Only enabled box colliders are tested here, by whether the point lies in the screen
            // rectangle that their front face covers. NGUI's raycast instead casts a physics ray
            // from the camera and can also hit other 3D and 2D colliders.
            foreach (BoxCollider box in FindObjectsOfType<BoxCollider>())
            {
                if (box == null || !box.enabled || !NGUITools.GetActive(box.gameObject))
                    continue;
                if ((mask & (1 << box.gameObject.layer)) == 0)
                    continue;
                if (!ScreenRectOf(c, box).Contains(new Vector2(inPos.x, inPos.y)))
                    continue;
                int depth = RaycastDepth(box.gameObject);
                if (best == null || depth > bestDepth)
                {
                    best = box.gameObject;
                    bestDepth = depth;
                }
            }
            if (best != null)
            {
                currentCamera = c;
                hoveredObject = best;
                return true;
            }
        }
        return false;
    }

    private static Rect ScreenRectOf(Camera c, BoxCollider box)
    {
        Transform t = box.transform;
        Vector3 h = box.size * 0.5f;
        Vector3 ctr = box.center;
        Vector3[] local =
        {
            new Vector3(ctr.x - h.x, ctr.y - h.y, ctr.z),
            new Vector3(ctr.x - h.x, ctr.y + h.y, ctr.z),
            new Vector3(ctr.x + h.x, ctr.y + h.y, ctr.z),
            new Vector3(ctr.x + h.x, ctr.y - h.y, ctr.z),
        };
        Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 max = new Vector2(float.MinValue, float.MinValue);
        foreach (Vector3 p in local)
        {
            Vector3 s = c.WorldToScreenPoint(t.TransformPoint(p));
            min = Vector2.Min(min, s);
            max = Vector2.Max(max, s);
        }
        return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
    }

    // What is drawn on top: the panel's depth first, then the widget's (the highest widget under the object).
    private static int RaycastDepth(GameObject go)
    {
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
            return WidgetDepth(w);
        int depth = int.MinValue;
        foreach (UIWidget cw in go.GetComponentsInChildren<UIWidget>())
            depth = Mathf.Max(depth, WidgetDepth(cw));
        if (depth == int.MinValue)
        {
            UIPanel p = UIPanel.Find(go.transform);
            depth = p != null ? p.depth * 1000 : 0;
        }
        return depth;
    }

    private static int WidgetDepth(UIWidget w)
    {
        UIPanel p = w.panel;
        return (p != null ? p.depth * 1000 : 0) + w.depth;
    }

    // Sets the player's hooks: the device's touch, typing and screen are NGUI's from now on.
    public static void InstallDevice()
    {
        Player.TapHandler = Tap;
        Player.HitHandler = delegate(Vector2 pos) { return Raycast(pos) ? hoveredObject : null; };
        Player.TypeHandler = TypeText;
        Player.ScreenPrinter = PrintScreen;
        Player.ShownObjects = ShownButtons;
    }

    protected virtual void Awake()
    {
        // NGUI's UICamera reads the mouse, touches and keys itself each frame in Update. This stub
        // has no Update, so input arrives only through the hooks set here.
        InstallDevice();
    }

    protected virtual void OnEnable()
    {
        for (int i = list.size - 1; i >= 0; --i)
        {
            if (list[i] == null)
                list.RemoveAt(i);
        }
        if (!list.Contains(this))
            list.Add(this);
        list.Sort(delegate(UICamera a, UICamera b)
        {
            float da = a.cachedCamera != null ? a.cachedCamera.depth : 0f;
            float db = b.cachedCamera != null ? b.cachedCamera.depth : 0f;
            return db.CompareTo(da);
        });
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }

    // ---- The finger ----

    private static Vector2 ScreenPositionOf(GameObject go)
    {
        Camera cam = NGUITools.FindCameraForLayer(go.layer) ?? mainCamera;
        if (cam == null)
            return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Vector3 world = go.transform.position;
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
        {
            Vector3[] cr = w.worldCorners;
            world = (cr[0] + cr[2]) * 0.5f;
        }
        return cam.WorldToScreenPoint(world);
    }

    /// <summary>
    /// A whole tap runs within this one call: press, select, release and click go out back to back
    /// with no frames between them, while NGUI spreads them over the frames of real input. The
    /// object is given, not found by a raycast. The touch position is only set for handlers that
    /// read currentTouch.
    /// </summary>
    internal static bool Tap(GameObject go)
    {
        if (!go.activeInHierarchy)
        {
            Player.Output.WriteLine("  not on the screen (inactive): " + go.name);
            return true;
        }
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled)
        {
            Player.Output.WriteLine("  not enabled: " + go.name);
            return true;
        }
        UICamera cam = eventHandler;
        current = cam;
        currentCamera = cam != null ? cam.cachedCamera : NGUITools.FindCameraForLayer(go.layer);
        currentScheme = ControlScheme.Touch;
        currentTouchID = 0;
        MouseOrTouch touch = new MouseOrTouch();
        touch.pos = ScreenPositionOf(go);
        touch.lastPos = touch.pos;
        touch.pressedCam = currentCamera;
        touch.current = go;
        touch.pressed = go;
        touch.last = go;
        touch.pressStarted = true;
        touch.pressTime = RealTime.time;
        currentTouch = touch;
        hoveredObject = go;
        try
        {
            Notify(go, "OnPress", true);
            if (selectedObject != go)
                selectedObject = go;
            Notify(go, "OnPress", false);
            if (touch.clickNotification != ClickNotification.None && touch.pressed == touch.current)
            {
                float time = RealTime.time;
                Notify(go, "OnClick", null);
                if (mLastClicked == go && mLastClickTime + 0.35f > time)
                    Notify(go, "OnDoubleClick", null);
                mLastClicked = go;
                mLastClickTime = time;
            }
        }
        finally
        {
            // These are cleared even when a handler throws, so the next tap starts with no touch,
            // no current handler and nothing hovered. NGUI keeps an object hovered while the mouse
            // stays on it.
            touch.pressed = null;
            touch.touchBegan = false;
            currentTouch = null;
            currentTouchID = -100;
            current = null;
            hoveredObject = null;
        }
        return true;
    }

    // ---- The keyboard ----

    internal static bool TypeText(GameObject go, string text)
    {
        UIInput input = go.GetComponent<UIInput>() ?? go.GetComponentInParent<UIInput>();
        if (input != null)
        {
            if (!NGUITools.GetActive(input))
            {
                Player.Output.WriteLine("  not enabled: " + input.name);
                return true;
            }
            // The whole text becomes the value in one step and is submitted at once. NGUI's
            // UIInput instead takes its text from the keyboard a character at a time.
            input.isSelected = true;
            input.value = text;
            input.Submit();
            input.isSelected = false;
            Player.Output.WriteLine("type " + input.name + ": \"" + input.value + "\"");
            return true;
        }
        UIPopupList popup = go.GetComponent<UIPopupList>() ?? go.GetComponentInParent<UIPopupList>();
        if (popup != null)
        {
            foreach (string item in popup.items)
            {
                // The match ignores case, but the popup gets the item's own spelling: typing
                // "EASY" against an item "Easy" sets "Easy".
                if (string.Equals(item, text, StringComparison.OrdinalIgnoreCase))
                {
                    popup.value = item;
                    Player.Output.WriteLine("pick " + popup.name + ": " + item);
                    return true;
                }
            }
            Player.Output.WriteLine("  no item \"" + text + "\" in " + popup.name + " (" + string.Join(", ", popup.items) + ")");
            return true;
        }
        return false;
    }

    // ---- The screen ----

    internal static void PrintScreen(TextWriter writer)
    {
        // NGUI draws these panels. Here, their visible labels and buttons are written out as text
        // instead, one block per panel that has anything to show.
        bool any = false;
        foreach (UIPanel p in VisiblePanels())
        {
            List<string> lines = new List<string>();
            Walk(p, p.transform, 1, lines, null);
            if (lines.Count == 0)
                continue;
            any = true;
            writer.WriteLine("[" + p.name + "]");
            foreach (string line in lines)
                writer.WriteLine(line);
        }
        if (!any)
            writer.WriteLine("(nothing on the screen)");
    }

    // The buttons the screen lists, in its order (what `tap <name>#<n>` counts).
    internal static List<GameObject> ShownButtons()
    {
        List<GameObject> shown = new List<GameObject>();
        foreach (UIPanel p in VisiblePanels())
            Walk(p, p.transform, 1, new List<string>(), shown);
        return shown;
    }

    private static List<UIPanel> VisiblePanels()
    {
        List<UIPanel> panels = new List<UIPanel>();
        foreach (UIPanel p in UIPanel.list)
        {
            if (p != null && p.enabled && NGUITools.GetActive(p.gameObject) && p.CalculateFinalAlpha() > 0.001f)
                panels.Add(p);
        }
        return panels;
    }

    private static void Walk(UIPanel panel, Transform t, int indent, List<string> lines, List<GameObject> shown)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy)
            return;
        if (t != panel.transform)
        {
            UIPanel own = go.GetComponent<UIPanel>();
            // An enabled panel nested in this one is skipped, because VisiblePanels lists it as a
            // block of its own.
            if (own != null && own.enabled)
                return;
        }
        string kind = ButtonKind(go);
        if (kind != null)
        {
            if (ButtonVisible(panel, go))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(' ', indent * 2).Append(go.name).Append(" [").Append(kind).Append(']');
                CollectTexts(panel, t, true, sb);
                lines.Add(sb.ToString());
                if (shown != null)
                    shown.Add(go);
                foreach (Transform child in ChildrenOf(t))
                    WalkButtons(panel, child, indent + 1, lines, shown);
            }
            return;
        }
        string text = LabelText(go);
        if (text != null)
            lines.Add(new string(' ', indent * 2) + text);
        foreach (Transform child in ChildrenOf(t))
            Walk(panel, child, indent, lines, shown);
    }

    // Inside a button: only the buttons nested in it (its labels are on its line).
    private static void WalkButtons(UIPanel panel, Transform t, int indent, List<string> lines, List<GameObject> shown)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy)
            return;
        UIPanel own = go.GetComponent<UIPanel>();
        if (own != null && own.enabled)
            return;
        if (ButtonKind(go) != null)
        {
            Walk(panel, t, indent, lines, shown);
            return;
        }
        foreach (Transform child in ChildrenOf(t))
            WalkButtons(panel, child, indent, lines, shown);
    }

    private static void CollectTexts(UIPanel panel, Transform t, bool isButton, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy)
            return;
        if (!isButton)
        {
            UIPanel own = go.GetComponent<UIPanel>();
            if ((own != null && own.enabled) || ButtonKind(go) != null)
                return;
        }
        string text = LabelText(go);
        if (text != null)
            sb.Append(' ').Append(text);
        foreach (Transform child in ChildrenOf(t))
            CollectTexts(panel, child, false, sb);
    }

    private static List<Transform> ChildrenOf(Transform t)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
            children.Add(t.GetChild(i));
        return children;
    }

    // A visible label's text as shown (without colour and style symbols), quoted; null if there is none to see.
    private static string LabelText(GameObject go)
    {
        UILabel label = go.GetComponent<UILabel>();
        if (label == null || !label.isVisible || string.IsNullOrEmpty(label.text))
            return null;
        string text = label.supportEncoding ? NGUIText.StripSymbols(label.text) : label.text;
        text = text.Replace("\r", "").Replace("\n", "\\n").Trim();
        if (text.Length == 0)
            return null;
        return "\"" + text + "\"";
    }

    private static bool ButtonVisible(UIPanel panel, GameObject go)
    {
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
            return w.enabled && w.CalculateFinalAlpha() > 0.001f && panel.IsVisible(w);
        return panel.IsVisible(go.transform.position);
    }

    // What a person can tap on the object, or null.
    private static string ButtonKind(GameObject go)
    {
        Collider col = go.GetComponent<Collider>();
        string off = col != null && !col.enabled ? ", disabled" : "";
        UIToggle toggle = go.GetComponent<UIToggle>();
        if (toggle != null)
            return (toggle.value ? "toggle on" : "toggle off") + off;
        UIInput input = go.GetComponent<UIInput>();
        if (input != null)
            return "input \"" + input.value + "\"" + off;
        UIPopupList popup = go.GetComponent<UIPopupList>();
        if (popup != null)
            return "popup \"" + popup.value + "\"" + off;
        UIButton button = go.GetComponent<UIButton>();
        if (button != null)
            return button.isEnabled ? "button" + off : "button, disabled";
        UIImageButton imageButton = go.GetComponent<UIImageButton>();
        if (imageButton != null)
            return imageButton.isEnabled ? "button" + off : "button, disabled";
        if (go.GetComponent<UIEventListener>() != null || go.GetComponent<UIEventTrigger>() != null)
            return "button" + off;
        if (col != null)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb != null && HandlesTouch(mb.GetType()))
                    return "button" + off;
            }
        }
        return null;
    }

    private static readonly Dictionary<Type, bool> touchHandlers = new Dictionary<Type, bool>();

    // A script of the game's with an OnClick or OnPress handler (NGUI's own scrolling and dragging aside).
    private static bool HandlesTouch(Type type)
    {
        // The answer is cached per type, so the reflection runs once per script class. Classes in
        // the same assembly as this one are never counted as handlers.
        bool found;
        if (touchHandlers.TryGetValue(type, out found))
            return found;
        found = false;
        if (type.Assembly != typeof(UICamera).Assembly)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            found = type.GetMethod("OnClick", flags, null, Type.EmptyTypes, null) != null
                || type.GetMethod("OnPress", flags, null, new[] { typeof(bool) }, null) != null;
        }
        touchHandlers[type] = found;
        return found;
    }
}
