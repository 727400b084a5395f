/*
 * Clicking the button eases its enclosing scroll view horizontally toward the button's position,
 * one step per frame, in a coroutine. The start and target drag ratios and the running flag are
 * static, so all buttons share them and a new click retargets any scroll in progress. Each frame
 * either moves the view or, if the user presses the view, cancels the movement and raises
 * OnStoppedMoving. Movement also ends once the rounded gap between the ratios reaches zero.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/UIScrollButton")]
public class UIScrollButton : UIButton
{
    public UIScrollButton.onStoppedMoving OnStoppedMoving;

    public float smoothSpeed = 2.5f;

    public float distanceRatio = 100f;

    /// <summary>
    /// Holds the current drag ratio, which SmoothMove advances every frame.
    /// </summary>
    private static float startRatio;

    private static float endRatio = 0;

    private static bool isEnable;

    private static UIScrollButton activeButton;

    private UIScrollView scrollView;

    protected override void OnClick()
    {
        base.OnClick();
        this.SetRatio(base.transform);
    }

    public void SetRatio(Transform target)
    {
        if (target == null)
        {
            return;
        }
        UIDragScrollView uidragScrollView = target.GetComponentInParent<UIDragScrollView>();
        if (uidragScrollView == null)
        {
            return;
        }
        this.scrollView = uidragScrollView.scrollView;
        if (this.scrollView != null)
        {
            Vector3 vector = base.transform.localPosition;
            // A negative x gives a negative normalized x, so this takes the absolute value and
            // keeps the ratio non-negative.
            if (vector.normalized.x < 0f)
            {
                vector.x *= -1f;
            }
            UIScrollButton.endRatio = this.CalculateRatioX(vector);
            Vector3 vector2 = this.scrollView.transform.localPosition;
            if (vector2.normalized.x < 0f)
            {
                vector2.x *= -1f;
            }
            UIScrollButton.startRatio = this.CalculateRatioX(vector2);
            UIScrollButton.isEnable = true;
            if (UIScrollButton.activeButton != null)
            {
                UIScrollButton.activeButton.StopCoroutine("UpdateScrollView");
            }
            UIScrollButton.activeButton = this;
            // A string name is used so that StopScroll can stop the coroutine by the same name.
            base.StartCoroutine("UpdateScrollView");
        }
    }

    private IEnumerator UpdateScrollView()
    {
        while (UIScrollButton.isEnable)
        {
            // Pressing the view cancels the scroll and clears its momentum.
            if (this.scrollView.isPressed)
            {
                this.StopScroll();
                if (this.OnStoppedMoving != null)
                {
                    this.OnStoppedMoving();
                }
            }
            else
            {
                this.SmoothMove();
            }
            yield return null;
        }
        yield break;
    }

    private void StopScroll()
    {
        this.scrollView.currentMomentum = Vector3.zero;
        base.StopCoroutine("UpdateScrollView");
        UIScrollButton.isEnable = false;
    }

    private void SmoothMove()
    {
        // With a 0.016 s frame and smoothSpeed 2.5, t is 0.04, so each frame covers 4% of the
        // remaining gap, which gives an ease-out.
        UIScrollButton.startRatio = Mathf.Lerp(UIScrollButton.startRatio, UIScrollButton.endRatio, Time.deltaTime * this.smoothSpeed);
        this.scrollView.SetDragAmount(UIScrollButton.startRatio, 0f, false);
        // Max minus min gives the absolute gap, whichever side the target is on.
        float x = Mathf.Max(UIScrollButton.endRatio, UIScrollButton.startRatio);
        float y = Mathf.Min(UIScrollButton.endRatio, UIScrollButton.startRatio);
        float num = MathfX.Round(x - y, 2);
        if (num == 0f)
        {
            this.StopScroll();
        }
    }

    private float CalculateRatioX(Vector3 targetPos)
    {
        Bounds bounds = this.scrollView.bounds;
        // For example, x 200, extents.x 400 and distanceRatio 100 give 200 / 400 × 0.01 × 100 =
        // 0.5.
        return targetPos.x / bounds.extents.x * 0.01f * this.distanceRatio;
    }

    public delegate void onStoppedMoving();
}
