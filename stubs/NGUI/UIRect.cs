// Stand-in for NGUI: UIRect (what widgets and panels share: cached object and transform, alpha and the alpha they end
// up with under their parents, the root they belong to, their corners).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [System.NonSerialized] protected GameObject mGo;
    [System.NonSerialized] protected Transform mTrans;
    [System.NonSerialized] protected bool mStarted = false;

    public GameObject cachedGameObject
    {
        get
        {
            if (ReferenceEquals(mGo, null))
                mGo = gameObject;
            return mGo;
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (ReferenceEquals(mTrans, null))
                mTrans = transform;
            return mTrans;
        }
    }

    public abstract float alpha { get; set; }

    // The alpha the rect is drawn with: its own times that of the rects above it.
    public abstract float CalculateFinalAlpha();

    public float finalAlpha
    {
        get { return CalculateFinalAlpha(); }
    }

    public abstract Vector3[] worldCorners { get; }

    // The nearest rect above this one.
    public UIRect parent
    {
        get
        {
            Transform p = cachedTransform.parent;
            return p != null ? NGUITools.FindInParents<UIRect>(p) : null;
        }
    }

    public UIRoot root
    {
        get { return NGUITools.FindInParents<UIRoot>(cachedGameObject); }
    }

    protected virtual void Awake()
    {
        mGo = gameObject;
        mTrans = transform;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected void Start()
    {
        mStarted = true;
        OnStart();
    }

    protected virtual void OnStart()
    {
    }
}
