// Stand-in for NGUI: UIPanel (a layer of the UI: depth, alpha, clipping region and offset; the widgets under it,
// in depth order, whose geometry and draw calls it brings up to date each frame; the list of all panels).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps each enabled panel in a static list sorted by depth, holds its clipping settings and its
/// widgets in depth order, and in LateUpdate drops or re-homes stale widgets, refreshes the rest,
/// regroups them into batches when anything changed and renumbers render queues across all panels.
/// Render queues count up from 3000 through the sorted list, so a deeper panel's batches always
/// follow those of the panels below it.
/// </summary>
public class UIPanel : UIRect
{
    public static List<UIPanel> list = new List<UIPanel>();

    [SerializeField] private float mAlpha = 1f;
    [SerializeField] private UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] private Vector4 mBaseClipRegion = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] private Vector2 mClipOffset = Vector2.zero;
    [SerializeField] private Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] private int mDepth = 0;

    public bool widgetsAreStatic = false;
    // Kept for the blur effect, which marks the panels it moved to its own layer.
    public bool keepAnchors = false;

    [System.NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();
    [System.NonSerialized] public List<UIDrawCall> drawCalls = new List<UIDrawCall>();
    [System.NonSerialized] public int startingRenderQueue = 3000;

    [System.NonSerialized] private bool mRebuild = true;

    public override float alpha
    {
        get { return mAlpha; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mAlpha != val)
            {
                mAlpha = val;
                SetDirty();
            }
        }
    }

    public override float CalculateFinalAlpha()
    {
        UIRect pt = parent;
        return pt != null ? pt.CalculateFinalAlpha() * mAlpha : mAlpha;
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                SortList();
                UpdateRenderQueues();
            }
        }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set
        {
            if (mClipping != value)
            {
                mClipping = value;
                SetDirty();
            }
        }
    }

    public Vector4 baseClipRegion
    {
        get { return mBaseClipRegion; }
        set
        {
            if (mBaseClipRegion != value)
            {
                mBaseClipRegion = value;
                SetDirty();
            }
        }
    }

    [System.Obsolete("Use baseClipRegion instead")]
    public Vector4 clipRange
    {
        get { return baseClipRegion; }
        set { baseClipRegion = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
            {
                mClipOffset = value;
                SetDirty();
            }
        }
    }

    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
        set
        {
            if (mClipSoftness != value)
            {
                mClipSoftness = value;
                SetDirty();
            }
        }
    }

    // The clipped area in the panel's space: centre (with the clip offset) and size; the whole view when unclipped.
    public Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            if (mClipping != UIDrawCall.Clipping.None)
                return new Vector4(mBaseClipRegion.x + mClipOffset.x, mBaseClipRegion.y + mClipOffset.y, size.x, size.y);
            return new Vector4(0f, 0f, size.x, size.y);
        }
    }

    public float width
    {
        get { return GetViewSize().x; }
    }

    public float height
    {
        get { return GetViewSize().y; }
    }

    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None)
            return new Vector2(mBaseClipRegion.z, mBaseClipRegion.w);
        Vector2 size = NGUITools.screenSize;
        UIRoot rt = root;
        if (rt != null)
            size *= rt.pixelSizeAdjustment;
        return size;
    }

    public Matrix4x4 worldToLocal
    {
        get { return cachedTransform.worldToLocalMatrix; }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z;
            float y0 = cr.y - 0.5f * cr.w;
            float x1 = x0 + cr.z;
            float y1 = y0 + cr.w;
            Transform wt = cachedTransform;
            return new Vector3[]
            {
                wt.TransformPoint(x0, y0, 0f),
                wt.TransformPoint(x0, y1, 0f),
                wt.TransformPoint(x1, y1, 0f),
                wt.TransformPoint(x1, y0, 0f),
            };
        }
    }

    // The panel a transform's widgets belong to: the nearest one above it (itself included).
    public static UIPanel Find(Transform trans)
    {
        while (trans != null)
        {
            UIPanel panel = trans.GetComponent<UIPanel>();
            if (panel != null)
                return panel;
            trans = trans.parent;
        }
        return null;
    }

    private UIPanel parentPanel
    {
        get
        {
            Transform p = cachedTransform.parent;
            return p != null ? Find(p) : null;
        }
    }

    internal bool Owns(UIWidget w)
    {
        return w != null && Find(w.cachedTransform) == this && widgets.Contains(w);
    }

    internal bool Contains(UIWidget w)
    {
        return widgets.Contains(w);
    }

    public void AddWidget(UIWidget w)
    {
        if (w == null || widgets.Contains(w))
            return;
        int index = widgets.Count;
        for (int i = 0; i < widgets.Count; ++i)
        {
            if (widgets[i] != null && widgets[i].depth > w.depth)
            {
                index = i;
                break;
            }
        }
        widgets.Insert(index, w);
        mRebuild = true;
    }

    public void RemoveWidget(UIWidget w)
    {
        if (widgets.Remove(w))
        {
            if (w != null)
                w.drawCall = null;
            mRebuild = true;
        }
    }

    internal void SetDirtyFlag()
    {
        mRebuild = true;
    }

    // Every widget under the panel is filled anew.
    public void SetDirty()
    {
        mRebuild = true;
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
            w.MarkAsChanged();
    }

    public void Refresh()
    {
        mRebuild = true;
        UpdateSelf();
    }

    public bool IsVisible(Vector3 worldPos)
    {
        if (mAlpha < 0.001f)
            return false;
        if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip)
            return true;
        Vector3 pos = worldToLocal.MultiplyPoint3x4(worldPos);
        Vector4 cr = finalClipRegion;
        return pos.x >= cr.x - cr.z * 0.5f && pos.x <= cr.x + cr.z * 0.5f && pos.y >= cr.y - cr.w * 0.5f && pos.y <= cr.y + cr.w * 0.5f;
    }

    public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip)
            return true;
        Matrix4x4 toLocal = worldToLocal;
        Vector3[] pts = { toLocal.MultiplyPoint3x4(a), toLocal.MultiplyPoint3x4(b), toLocal.MultiplyPoint3x4(c), toLocal.MultiplyPoint3x4(d) };
        Vector2 min = pts[0];
        Vector2 max = pts[0];
        for (int i = 1; i < 4; ++i)
        {
            min = Vector2.Min(min, pts[i]);
            max = Vector2.Max(max, pts[i]);
        }
        Vector4 cr = finalClipRegion;
        if (max.x < cr.x - cr.z * 0.5f || max.y < cr.y - cr.w * 0.5f)
            return false;
        if (min.x > cr.x + cr.z * 0.5f || min.y > cr.y + cr.w * 0.5f)
            return false;
        return true;
    }

    // Whether the widget can be seen through this panel's clipping and that of the panels above it.
    public bool IsVisible(UIWidget w)
    {
        if (w == null || !w.enabled || !NGUITools.GetActive(w.cachedGameObject) || w.alpha < 0.001f)
            return false;
        Vector3[] corners = null;
        for (UIPanel p = this; p != null; p = p.parentPanel)
        {
            if (p.mClipping == UIDrawCall.Clipping.None || p.mClipping == UIDrawCall.Clipping.ConstrainButDontClip)
                continue;
            if (corners == null)
                corners = w.worldCorners;
            if (!p.IsVisible(corners[0], corners[1], corners[2], corners[3]))
                return false;
        }
        return true;
    }

    // How far content spanning min..max (in the panel's space) must move to lie within the clipped area.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float offsetX = cr.z * 0.5f;
        float offsetY = cr.w * 0.5f;
        Vector2 minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
        Vector2 maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
        if (mClipping == UIDrawCall.Clipping.SoftClip)
        {
            minArea.x += mClipSoftness.x;
            minArea.y += mClipSoftness.y;
            maxArea.x -= mClipSoftness.x;
            maxArea.y -= mClipSoftness.y;
        }
        return NGUIMath.ConstrainRect(min, max, minArea, maxArea);
    }

    public bool ConstrainTargetToBounds(Transform target, bool immediate)
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, target);
        Vector3 offset = CalculateConstrainOffset(bounds.min, bounds.max);
        if (offset.sqrMagnitude > 0f)
        {
            if (immediate)
            {
                target.localPosition += offset;
                SpringPosition sp = target.GetComponent<SpringPosition>();
                if (sp != null)
                    sp.enabled = false;
            }
            else
            {
                SpringPosition sp = SpringPosition.Begin(target.gameObject, target.localPosition + offset, 13f);
                sp.ignoreTimeScale = true;
                sp.worldSpace = false;
            }
            return true;
        }
        return false;
    }

    // The clipped area, set from a rectangle whose centre the panel's position gives (sizes made even).
    public void SetRect(float x, float y, float width, float height)
    {
        int finalWidth = Mathf.FloorToInt(width + 0.5f);
        int finalHeight = Mathf.FloorToInt(height + 0.5f);
        finalWidth = (finalWidth >> 1) << 1;
        finalHeight = (finalHeight >> 1) << 1;
        Vector3 pos = cachedTransform.localPosition;
        pos.x = Mathf.Floor(x + 0.5f);
        pos.y = Mathf.Floor(y + 0.5f);
        if (finalWidth < 2)
            finalWidth = 2;
        if (finalHeight < 2)
            finalHeight = 2;
        baseClipRegion = new Vector4(pos.x, pos.y, finalWidth, finalHeight);
    }

    private static int CompareFunc(UIPanel a, UIPanel b)
    {
        if (a == b)
            return 0;
        if (a.mDepth != b.mDepth)
            return a.mDepth < b.mDepth ? -1 : 1;
        return a.GetInstanceID().CompareTo(b.GetInstanceID());
    }

    private static void SortList()
    {
        list.RemoveAll(p => p == null);
        list.Sort(CompareFunc);
    }

    // Render queues in depth order: each panel's batches follow those of the panels below it.
    private static void UpdateRenderQueues()
    {
        // Every panel here takes its queues from one count that starts at a fixed 3000. NGUI also
        // lets a panel set its render queue explicitly or start at a value of its own choosing.
        int rq = 3000;
        foreach (UIPanel p in list)
        {
            if (p == null)
                continue;
            p.startingRenderQueue = rq;
            for (int i = 0; i < p.drawCalls.Count; ++i)
            {
                if (p.drawCalls[i] != null)
                    p.drawCalls[i].renderQueue = rq + i;
            }
            rq += p.drawCalls.Count;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (!list.Contains(this))
            list.Add(this);
        SortList();
        mRebuild = true;
    }

    protected override void OnDisable()
    {
        list.Remove(this);
        ReleaseDrawCalls();
        UpdateRenderQueues();
        base.OnDisable();
    }

    private void ReleaseDrawCalls()
    {
        foreach (UIDrawCall dc in drawCalls)
            UIDrawCall.Destroy(dc);
        drawCalls.Clear();
        foreach (UIWidget w in widgets)
        {
            if (w != null)
                w.drawCall = null;
        }
    }

    private void LateUpdate()
    {
        UpdateSelf();
    }

    // Keeps the widget list true to the hierarchy, refills changed widgets, rebuilds the batches when anything
    // changed, and lets the widgets drawn know they are rendered.
    private void UpdateSelf()
    {
        bool changed = mRebuild;
        foreach (UIWidget w in widgets.ToArray())
        {
            if (w == null)
            {
                widgets.Remove(w);
                changed = true;
                continue;
            }
            if (Find(w.cachedTransform) != this || !w.enabled || !NGUITools.GetActive(w.cachedGameObject))
            {
                w.CreatePanel();
                changed = true;
                continue;
            }
            if (w.UpdateVisibility(w.CalculateFinalAlpha() > 0.001f, IsVisible(w)))
                changed = true;
            if (w.UpdateGeometry())
                changed = true;
        }
        if (changed)
        {
            mRebuild = false;
            RebuildDrawCalls();
            UpdateRenderQueues();
        }
        foreach (UIWidget w in widgets.ToArray())
        {
            if (w != null && w.onRender != null && w.drawCall != null)
                w.onRender(w.drawCall.dynamicMaterial ?? w.drawCall.baseMaterial);
        }
    }

    // Widgets in depth order, one batch for each run of widgets that share a material (or texture, or shader).
    private void RebuildDrawCalls()
    {
        ReleaseDrawCalls();
        UIDrawCall dc = null;
        object key = null;
        foreach (UIWidget w in widgets)
        {
            if (w == null || !w.hasVertices || !w.isVisible)
                continue;
            Material mat = w.material;
            Texture tex = w.mainTexture;
            Shader sh = w.shader;
            // In this stub, a widget joins the current batch when its key matches the last one.
            // The key is its material, or else its texture, or else its shader. NGUI instead
            // starts a new batch whenever any one of the three differs from the previous widget's.
            object k = mat != null ? (object)mat : tex != null ? (object)tex : sh;
            if (dc == null || !Equals(k, key))
            {
                dc = UIDrawCall.Create(this, mat, tex, sh);
                drawCalls.Add(dc);
                key = k;
            }
            // Each widget is only handed its batch here, and no vertices are copied into it. NGUI
            // writes each widget's geometry into its batch's buffers and draws the result.
            w.drawCall = dc;
        }
    }
}
