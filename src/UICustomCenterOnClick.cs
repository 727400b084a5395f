/*
 * Clicking an item centers it through the parent UICustomCenterOnChild; clicking the item already
 * centered fires onFinished instead. Without that component, a clipped parent panel is sprung
 * straight to the item.
 */
using UnityEngine;

/// <summary>
/// Moving object to the center of the screen by clicking on it.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Custom Center Scroll View on Click")]
public class UICustomCenterOnClick : MonoBehaviour
{
    UIPanel mPanel;
    UICustomCenterOnChild mCenter;

    void Start()
    {
        mCenter = NGUITools.FindInParents<UICustomCenterOnChild>(gameObject);
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    void OnClick()
    {
        if (mCenter != null)
        {
            // Re-clicking the centered item skips re-centering and only reports completion.
            if (mCenter.centeredObject == gameObject)
            {
                if (mCenter.onFinished != null)
                {
                    mCenter.onFinished();
                }
                return;
            }
            else if (mCenter.enabled)
            {
                mCenter.CenterOn(transform);
            }
        }
        else if ( mPanel != null && mPanel.clipping != UIDrawCall.Clipping.None )
        {
            // Springs the panel to the item's position in the panel's local space at strength 6.
            SpringPanel.Begin(mPanel.cachedGameObject, mPanel.cachedTransform.InverseTransformPoint(transform.position), 6f);
        }
    }
}
