// Stand-in for NGUI: UIRoot (the top of a UI: the list of roots, the height the UI is laid out for, the scale that
// makes that height fill the camera's view, and a message broadcast to every root). Its Awake sets up the device's
// touch, typing and screen (UICamera.InstallDevice).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
        ConstrainedOnMobiles,
    }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth = false;
    public bool fitHeight = true;

    private Transform mTrans;

    private Scaling activeScaling
    {
        get { return scalingStyle == Scaling.ConstrainedOnMobiles ? Scaling.Constrained : scalingStyle; }
    }

    // The height of the screen in the UI's pixels.
    public int activeHeight
    {
        get
        {
            Vector2 screen = NGUITools.screenSize;
            float aspect = screen.x / screen.y;
            if (activeScaling == Scaling.Flexible)
            {
                if (screen.y < minimumHeight)
                    screen.y = minimumHeight;
                else if (screen.y > maximumHeight)
                    screen.y = maximumHeight;
                return Mathf.RoundToInt(screen.y);
            }
            float initialAspect = (float)manualWidth / manualHeight;
            if (fitWidth && fitHeight)
                return initialAspect > aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
            if (fitWidth)
                return Mathf.RoundToInt(manualWidth / aspect);
            if (fitHeight)
                return manualHeight;
            return initialAspect < aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
        }
    }

    // UI pixels per screen pixel.
    public float pixelSizeAdjustment
    {
        get
        {
            int height = Mathf.Max(2, Mathf.RoundToInt(NGUITools.screenSize.y));
            if (activeScaling == Scaling.Constrained)
                return (float)activeHeight / height;
            if (height < minimumHeight)
                return (float)minimumHeight / height;
            if (height > maximumHeight)
                return (float)maximumHeight / height;
            return 1f;
        }
    }

    // Sends a message to every object under every root.
    public static void Broadcast(string funcName)
    {
        foreach (UIRoot root in list.ToArray())
        {
            if (root != null)
                root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static void Broadcast(string funcName, object param)
    {
        if (param == null)
        {
            Broadcast(funcName);
            return;
        }
        foreach (UIRoot root in list.ToArray())
        {
            if (root != null)
                root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected virtual void Awake()
    {
        mTrans = transform;
        UICamera.InstallDevice();
    }

    protected virtual void OnEnable()
    {
        list.RemoveAll(r => r == null);
        if (!list.Contains(this))
            list.Add(this);
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }

    protected virtual void Start()
    {
        UpdateScale();
    }

    private void Update()
    {
        UpdateScale();
    }

    // The root's scale makes the active height span the camera's view (an orthographic size of 1).
    public void UpdateScale()
    {
        if (mTrans == null)
            mTrans = transform;
        float calcActiveHeight = activeHeight;
        if (calcActiveHeight > 0f)
        {
            float size = 2f / calcActiveHeight;
            Vector3 ls = mTrans.localScale;
            if (Mathf.Abs(ls.x - size) > float.Epsilon || Mathf.Abs(ls.y - size) > float.Epsilon || Mathf.Abs(ls.z - size) > float.Epsilon)
                mTrans.localScale = new Vector3(size, size, size);
        }
    }
}
