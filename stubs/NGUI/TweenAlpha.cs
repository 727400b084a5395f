// Stand-in for NGUI: TweenAlpha (tweens the alpha of the object's widget or panel (else of the first one under it,
// else of its renderer's material) from one value to another).
using UnityEngine;

/// <summary>
/// A SpriteRenderer counts as any renderer here, so its material's alpha changes; NGUI's TweenAlpha
/// sets the SpriteRenderer's own colour.
/// </summary>
public class TweenAlpha : UITweener
{
    [Range(0f, 1f)] public float from = 1f;
    [Range(0f, 1f)] public float to = 1f;

    [System.NonSerialized] private bool mCached = false;
    [System.NonSerialized] private UIRect mRect;
    [System.NonSerialized] private Material mMat;

    private void Cache()
    {
        mCached = true;
        mRect = GetComponent<UIRect>();
        if (mRect == null)
        {
            Renderer ren = GetComponent<Renderer>();
            if (ren != null)
                mMat = ren.material;
            if (mMat == null)
                mRect = GetComponentInChildren<UIRect>();
        }
    }

    public float value
    {
        get
        {
            if (!mCached)
                Cache();
            if (mRect != null)
                return mRect.alpha;
            return mMat != null ? mMat.color.a : 1f;
        }
        set
        {
            if (!mCached)
                Cache();
            if (mRect != null)
            {
                mRect.alpha = value;
            }
            else if (mMat != null)
            {
                Color c = mMat.color;
                c.a = value;
                mMat.color = c;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
