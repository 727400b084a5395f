// Stand-in for NGUI: UIWidget (a rectangle drawn by its panel: colour, alpha, depth, size, pivot, aspect ratio; its
// geometry filled by OnFill when it changes; the panel it belongs to and the draw call it lands in).
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight,
    }

    public delegate void OnDimensionsChanged();
    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);
    public delegate void OnRenderCallback(Material mat);

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;
    [SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public bool autoResizeBoxCollider = false;

    [System.NonSerialized] public OnDimensionsChanged onChange;
    [System.NonSerialized] public OnPostFillCallback onPostFill;
    [System.NonSerialized] public UIDrawCall drawCall;
    [System.NonSerialized] public UIGeometry geometry = new UIGeometry();

    [System.NonSerialized] protected UIPanel mPanel;
    [System.NonSerialized] protected bool mChanged = true;
    [System.NonSerialized] private bool mIsVisibleByAlpha = true;
    [System.NonSerialized] private bool mIsVisibleByPanel = true;
    [System.NonSerialized] private OnRenderCallback mOnRender;
    private readonly Vector3[] mCorners = new Vector3[4];

    public OnRenderCallback onRender
    {
        get { return mOnRender; }
        set { mOnRender = value; }
    }

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                bool alphaChange = mColor.a != value.a;
                mColor = value;
                Invalidate(alphaChange);
            }
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            if (mColor.a != value)
            {
                mColor.a = value;
                Invalidate(true);
            }
        }
    }

    public override float CalculateFinalAlpha()
    {
        UIRect pt = parent;
        return pt != null ? pt.CalculateFinalAlpha() * mColor.a : mColor.a;
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                // The widget stays where it is drawn: its transform moves by the change of the pivot's offset.
                Vector3 before = worldCorners[0];
                mPivot = value;
                Vector3 after = worldCorners[0];
                // NGUI then also rounds the new local x and y to whole numbers. This stub moves
                // the position by the exact difference of the corners, with no rounding.
                cachedTransform.position += before - after;
                MarkAsChanged();
            }
        }
    }

    public Vector2 pivotOffset
    {
        get { return NGUIMath.GetPivotOffset(mPivot); }
    }

    public virtual int minWidth
    {
        get { return 2; }
    }

    public virtual int minHeight
    {
        get { return 2; }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            int min = minWidth;
            if (value < min)
                value = min;
            if (mWidth != value && keepAspectRatio != AspectRatioSource.BasedOnHeight)
                SetDimensions(value, mHeight);
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            int min = minHeight;
            if (value < min)
                value = min;
            if (mHeight != value && keepAspectRatio != AspectRatioSource.BasedOnWidth)
                SetDimensions(mWidth, value);
        }
    }

    public void SetDimensions(int w, int h)
    {
        if (mWidth != w || mHeight != h)
        {
            mWidth = w;
            mHeight = h;
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
                mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
            else if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
                mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
            else if (keepAspectRatio == AspectRatioSource.Free)
                aspectRatio = mWidth / (float)mHeight;
            if (autoResizeBoxCollider)
                ResizeCollider();
            MarkAsChanged();
            if (onChange != null)
                onChange();
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                UIPanel p = mPanel;
                if (p != null)
                    p.RemoveWidget(this);
                mDepth = value;
                if (p != null)
                    p.AddWidget(this);
                MarkAsChanged();
            }
        }
    }

    public Vector4 drawRegion
    {
        get { return mDrawRegion; }
        set
        {
            if (mDrawRegion != value)
            {
                mDrawRegion = value;
                if (autoResizeBoxCollider)
                    ResizeCollider();
                MarkAsChanged();
            }
        }
    }

    // The drawn rectangle in the widget's space (x0, y0, x1, y1), cut by the draw region.
    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector4(
                mDrawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, mDrawRegion.x),
                mDrawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, mDrawRegion.y),
                mDrawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, mDrawRegion.z),
                mDrawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, mDrawRegion.w));
        }
    }

    // Bottom-left, top-left, top-right, bottom-right, in the widget's space.
    public virtual Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            mCorners[0] = new Vector3(x0, y0);
            mCorners[1] = new Vector3(x0, y1);
            mCorners[2] = new Vector3(x1, y1);
            mCorners[3] = new Vector3(x1, y0);
            return mCorners;
        }
    }

    public virtual Vector2 localSize
    {
        get
        {
            Vector3[] cr = localCorners;
            return cr[2] - cr[0];
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] cr = localCorners;
            Transform wt = cachedTransform;
            // Each call here returns a new array. NGUI's UIWidget fills and returns its one shared
            // corner array, so there a later call overwrites what an earlier call returned.
            Vector3[] result = new Vector3[4];
            for (int i = 0; i < 4; ++i)
                result[i] = wt.TransformPoint(cr[i]);
            return result;
        }
    }

    public virtual Material material
    {
        get { return null; }
        // This stub ignores a value set through the base class. NGUI's UIWidget throws
        // NotImplementedException from this setter, leaving it to subclasses.
        set { }
    }

    public virtual Texture mainTexture
    {
        get
        {
            Material mat = material;
            return mat != null ? mat.mainTexture : null;
        }
        // Here the setter puts the texture on the material when there is one. It does nothing
        // while material is null, as it always is on this base class. NGUI's UIWidget throws
        // NotImplementedException from this setter.
        set
        {
            Material mat = material;
            if (mat != null && mat.mainTexture != value)
            {
                mat.mainTexture = value;
                MarkAsChanged();
            }
        }
    }

    public virtual Shader shader
    {
        get
        {
            Material mat = material;
            return mat != null ? mat.shader : null;
        }
        // The value is ignored in this stub, while NGUI's UIWidget throws NotImplementedException
        // from this setter.
        set { }
    }

    public UIPanel panel
    {
        get
        {
            if (mPanel == null || !mPanel.Owns(this))
                CreatePanel();
            return mPanel;
        }
        set { mPanel = value; }
    }

    public bool isVisible
    {
        get
        {
            if (!mIsVisibleByAlpha || !mIsVisibleByPanel || !enabled || !NGUITools.GetActive(cachedGameObject))
                return false;
            if (CalculateFinalAlpha() < 0.001f)
                return false;
            UIPanel p = panel;
            return p == null || p.IsVisible(this);
        }
    }

    public bool hasVertices
    {
        get { return geometry != null && geometry.hasVertices; }
    }

    // The panel the widget belongs to: the nearest one above it, while the widget is enabled and active.
    public UIPanel CreatePanel()
    {
        UIPanel p = null;
        if (enabled && NGUITools.GetActive(gameObject))
            p = UIPanel.Find(cachedTransform);
        if (p != mPanel || (p != null && !p.Contains(this)))
        {
            RemoveFromPanel();
            mPanel = p;
            if (p != null)
                p.AddWidget(this);
        }
        return mPanel;
    }

    public void RemoveFromPanel()
    {
        if (mPanel != null)
        {
            mPanel.RemoveWidget(this);
            mPanel = null;
        }
        drawCall = null;
    }

    public void ParentHasChanged()
    {
        CreatePanel();
        MarkAsChanged();
    }

    public virtual void MarkAsChanged()
    {
        mChanged = true;
        if (mPanel != null)
            mPanel.SetDirtyFlag();
    }

    public void Invalidate(bool includeChildren)
    {
        MarkAsChanged();
        if (includeChildren)
        {
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
            {
                if (w != this)
                    w.MarkAsChanged();
            }
        }
    }

    public bool UpdateVisibility(bool visibleByAlpha, bool visibleByPanel)
    {
        if (mIsVisibleByAlpha != visibleByAlpha || mIsVisibleByPanel != visibleByPanel)
        {
            mChanged = true;
            mIsVisibleByAlpha = visibleByAlpha;
            mIsVisibleByPanel = visibleByPanel;
            return true;
        }
        return false;
    }

    // Refills the geometry when the widget changed; true if it did.
    public bool UpdateGeometry()
    {
        if (!mChanged)
            return false;
        mChanged = false;
        geometry.Clear();
        if (mIsVisibleByAlpha && CalculateFinalAlpha() > 0.001f)
            OnFill(geometry.verts, geometry.uvs, geometry.cols);
        return true;
    }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }

    // The colour the vertices get: the widget's colour with the alpha it ends up with.
    protected Color32 drawingColor
    {
        get
        {
            Color c = mColor;
            c.a = CalculateFinalAlpha();
            return c;
        }
    }

    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
            NGUITools.UpdateWidgetCollider(box, true);
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = cachedTransform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        cachedTransform.localPosition = pos;
        Vector3 ls = cachedTransform.localScale;
        cachedTransform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
    }

    protected override void Awake()
    {
        base.Awake();
        if (geometry == null)
            geometry = new UIGeometry();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        mChanged = true;
        CreatePanel();
    }

    protected override void OnDisable()
    {
        RemoveFromPanel();
        base.OnDisable();
    }

    protected virtual void OnDestroy()
    {
        RemoveFromPanel();
    }

    protected override void OnStart()
    {
        CreatePanel();
    }
}
