// Stand-in for NGUI: UIBasicSprite (what sprites and textures share: how they are drawn (simple, sliced, tiled,
// filled), the fill direction and amount, and the quad their geometry is filled with).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    public enum FillDirection
    {
        Horizontal,
        Vertical,
        Radial90,
        Radial180,
        Radial360,
    }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [Range(0f, 1f)]
    [SerializeField] protected float mFillAmount = 1.0f;
    [SerializeField] protected bool mInvert = false;

    public virtual Type type
    {
        get { return mType; }
        set
        {
            if (mType != value)
            {
                mType = value;
                MarkAsChanged();
            }
        }
    }

    public FillDirection fillDirection
    {
        get { return mFillDirection; }
        set
        {
            if (mFillDirection != value)
            {
                mFillDirection = value;
                MarkAsChanged();
            }
        }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mFillAmount != val)
            {
                mFillAmount = val;
                MarkAsChanged();
            }
        }
    }

    public bool invert
    {
        get { return mInvert; }
        set
        {
            if (mInvert != value)
            {
                mInvert = value;
                MarkAsChanged();
            }
        }
    }

    // The border of a sliced image, in pixels (left, bottom, right, top).
    public virtual Vector4 border
    {
        get { return Vector4.zero; }
        set { }
    }

    // Fills the geometry with the drawn rectangle: one quad (bottom-left, top-left, top-right, bottom-right) with the
    // outer texture rectangle; a filled image is cut along its fill direction (a radial fill keeps the whole quad
    // while anything is filled).
    protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
    {
        Vector4 v = drawingDimensions;
        Vector4 u = new Vector4(outer.xMin, outer.yMin, outer.xMax, outer.yMax);
        if (mType == Type.Filled)
        {
            if (mFillAmount < 0.001f)
                return;
            if (mFillDirection == FillDirection.Horizontal)
            {
                float fill = (u.z - u.x) * mFillAmount;
                float fillV = (v.z - v.x) * mFillAmount;
                if (mInvert)
                {
                    v.x = v.z - fillV;
                    u.x = u.z - fill;
                }
                else
                {
                    v.z = v.x + fillV;
                    u.z = u.x + fill;
                }
            }
            else if (mFillDirection == FillDirection.Vertical)
            {
                float fill = (u.w - u.y) * mFillAmount;
                float fillV = (v.w - v.y) * mFillAmount;
                if (mInvert)
                {
                    v.y = v.w - fillV;
                    u.y = u.w - fill;
                }
                else
                {
                    v.w = v.y + fillV;
                    u.w = u.y + fill;
                }
            }
        }
        Color32 c = drawingColor;
        verts.Add(new Vector3(v.x, v.y));
        verts.Add(new Vector3(v.x, v.w));
        verts.Add(new Vector3(v.z, v.w));
        verts.Add(new Vector3(v.z, v.y));
        uvs.Add(new Vector2(u.x, u.y));
        uvs.Add(new Vector2(u.x, u.w));
        uvs.Add(new Vector2(u.z, u.w));
        uvs.Add(new Vector2(u.z, u.y));
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
    }
}
