// Stand-in for NGUI: TweenColor (tweens the colour of the object's widget (else of its renderer's material, else of
// the first widget under it) from one colour to another).
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    [System.NonSerialized] private bool mCached = false;
    [System.NonSerialized] private UIWidget mWidget;
    [System.NonSerialized] private Material mMat;

    private void Cache()
    {
        mCached = true;
        // A SpriteRenderer counts as any renderer here, so its material's colour changes; NGUI's
        // TweenColor sets the SpriteRenderer's own colour.
        mWidget = GetComponent<UIWidget>();
        if (mWidget != null)
            return;
        Renderer ren = GetComponent<Renderer>();
        if (ren != null)
        {
            mMat = ren.material;
            return;
        }
        mWidget = GetComponentInChildren<UIWidget>();
    }

    public Color value
    {
        get
        {
            if (!mCached)
                Cache();
            if (mWidget != null)
                return mWidget.color;
            if (mMat != null)
                return mMat.color;
            return Color.black;
        }
        set
        {
            if (!mCached)
                Cache();
            if (mWidget != null)
                mWidget.color = value;
            else if (mMat != null)
                mMat.color = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
