// Stand-in for NGUI: SpringPosition (springs an object to a position, local or world: each frame part of the way;
// onFinished runs on arrival, with SpringPosition.current set; a scroll view above it can update its scroll bars).
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPosition current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace = false;
    public bool ignoreTimeScale = false;
    public bool updateScrollView = false;
    [System.NonSerialized] public OnFinished onFinished;

    [System.NonSerialized] private Transform mTrans;
    [System.NonSerialized] private float mThreshold = 0f;
    [System.NonSerialized] private UIScrollView mSv;

    private void Start()
    {
        mTrans = transform;
        if (updateScrollView)
            mSv = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    private void Update()
    {
        if (mTrans == null)
            Start();
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (worldSpace)
        {
            if (mThreshold == 0f)
                mThreshold = (target - mTrans.position).sqrMagnitude * 0.001f;
            mTrans.position = NGUIMath.SpringLerp(mTrans.position, target, strength, delta);
            if (mThreshold >= (target - mTrans.position).sqrMagnitude)
            {
                mTrans.position = target;
                NotifyListeners();
                enabled = false;
            }
        }
        else
        {
            if (mThreshold == 0f)
                mThreshold = (target - mTrans.localPosition).sqrMagnitude * 0.00001f;
            mTrans.localPosition = NGUIMath.SpringLerp(mTrans.localPosition, target, strength, delta);
            if (mThreshold >= (target - mTrans.localPosition).sqrMagnitude)
            {
                mTrans.localPosition = target;
                NotifyListeners();
                enabled = false;
            }
        }
        if (mSv != null)
            mSv.UpdateScrollbars(true);
    }

    /// <summary>
    /// Only onFinished is told of the arrival in this stub, whereas NGUI's SpringPosition also
    /// sends callWhenFinished to its eventReceiver.
    /// </summary>
    private void NotifyListeners()
    {
        current = this;
        try
        {
            if (onFinished != null)
                onFinished();
        }
        finally
        {
            current = null;
        }
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null)
            sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.mThreshold = 0f;
        if (!sp.enabled)
            sp.enabled = true;
        return sp;
    }
}
