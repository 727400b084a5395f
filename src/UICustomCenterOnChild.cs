using UnityEngine;

/// <summary>
/// Attach this script to a panel that contains objects to center
/// </summary>
[AddComponentMenu("NGUI/Interaction/Custom Center Scroll View on Child")]
public class UICustomCenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public float nextPageThreshold;
    public SpringPanel.OnFinished onFinished;
    
    public Vector3 centerOffset = Vector3.zero;

    private UIScrollView mDrag;
    private GameObject mCenteredObject;
    private Vector3 rootScale = Vector3.one;

    /// <summary>
    /// Currently centered object
    /// </summary>
    public GameObject centeredObject { get { return mCenteredObject; } }

    void Start()
    {
        UIRoot rootObject = NGUITools.FindInParents<UIRoot>(gameObject);

        if (rootObject != null)
        {
            rootScale = rootObject.gameObject.transform.localScale;
        }
    }

    void OnEnable() { Recenter(); }
    void OnDragFinished() { if (enabled) Recenter(); }
    void OnValidate() { nextPageThreshold = Mathf.Abs(nextPageThreshold); }

    /// <summary>
    /// Recenter the draggable list on the center-most child.
    /// </summary>

    public void Recenter()
    {
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);

            if (mDrag == null)
            {
                enabled = false;
                return;
            }
            else
            {
                mDrag.onDragFinished = OnDragFinished;

                if (mDrag.horizontalScrollBar != null)
                    mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;

                if (mDrag.verticalScrollBar != null)
                    mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
            }
        }

        if (mDrag.panel == null) return;

        // Calculate the panel's center in world coordinates
        Vector3[] corners = mDrag.panel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
        panelCenter += new Vector3(centerOffset.x * rootScale.x, centerOffset.y * rootScale.y, centerOffset.z * rootScale.z);

        // Offset this value by the momentum
        Vector3 pickingPoint = panelCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
        mDrag.currentMomentum = Vector3.zero;

        float min = float.MaxValue;
        Transform closest = null;
        Transform trans = transform;
        int index = 0;

        // Determine the closest child
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            Transform t = trans.GetChild(i);
            float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);

            if (sqrDist < min)
            {
                min = sqrDist;
                closest = t;
                index = i;
            }
        }

        // If we have a threshold and the drag event data is available, check to see if we should advance to the next page
        if (nextPageThreshold > 0f && UICamera.currentTouch != null)
        {
            // If currently centered on some object
            if (mCenteredObject != null && mCenteredObject.transform == trans.GetChild(index))
            {
                Vector2 totalDrag = UICamera.currentTouch.totalDelta;

                if (totalDrag.x > nextPageThreshold)
                {
                    if (index > 0)
                    {
                        closest = trans.GetChild(index - 1);
                    }
                }
                else if (totalDrag.x < -nextPageThreshold)
                {
                    if (index < trans.childCount - 1)
                    {
                        closest = trans.GetChild(index + 1);
                    }
                }
            }
        }

        // Center the item
        CenterOn(closest, panelCenter);
    }

    void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null && mDrag != null && mDrag.panel != null)
        {
            Transform panelTrans = mDrag.panel.cachedTransform;
            mCenteredObject = target.gameObject;

            // Figure out the difference between the chosen child and the panel's center in local coordinates
            Vector3 cp = panelTrans.InverseTransformPoint(target.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
            Vector3 localOffset = cp - cc;

            // Offset shouldn't occur if blocked
            if (!mDrag.canMoveHorizontally) localOffset.x = 0f;
            if (!mDrag.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;

            // Spring the panel to this calculated position
            SpringPanel.Begin(mDrag.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        }
        else
        {
            mCenteredObject = null;
        }
    }

    /// <summary>
    /// Center the scroll view on the specified target.
    /// </summary>

    public void CenterOn(Transform target)
    {
        if (mDrag != null && mDrag.panel != null)
        {
            Vector3[] corners = mDrag.panel.worldCorners;
            Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
            panelCenter += new Vector3(centerOffset.x * rootScale.x, centerOffset.y * rootScale.y, centerOffset.z * rootScale.z);

            CenterOn(target, panelCenter);
        }
    }
}
