/*
 * Adds animated scrolling and horizontal centering to NGUI scroll views. The Auto*Scroll methods
 * first make sure a scroll bar exists, creating a bare UIProgressBar if needed. They then clamp
 * the target to 0..1 and start a coroutine on the caller-supplied MonoBehaviour that eases the
 * bar's value toward it each frame. The Natural* methods reset the view, pin it to a bound, then
 * move it so a grid item sits centered. The scroll variants put the view back at a start position
 * and let SpringPanel animate to the computed one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Marlboro.Common;
using NGUIExtension;

namespace NGUIExtension
{
    public static class ScrollExtension
    {
        /// <summary>
        /// Multiplied by the fixed time step to form the Lerp factor; with a 0.02 s step the bar
        /// covers 10% of the remaining distance each frame.
        /// </summary>
        private static readonly float ScrollSpeed = 5;
        /// <summary>
        /// Digits argument passed to RoundTo for both values, which decides when a scroll coroutine
        /// counts as arrived.
        /// </summary>
        private static readonly int round_position = 2;

        /// <param name="targetValue">0~1</param>
        public static void AutoVerticalScroll(this UIScrollView panel, MonoBehaviour runtime, float targetValue)
        {
            if (panel == null) return;
            if (AttatchVerticalScrollBar(panel) == null) return;

            targetValue = Mathf.Clamp01(targetValue);
            // Goes through the UIScrollView overload, which picks the vertical bar first; the line
            // above has just ensured that bar exists.
            runtime.StartCoroutine(Scroll(panel, targetValue));
        }

        /// <param name="targetValue">0~1</param>
        public static void AutoHorizontalScroll(this UIScrollView panel, MonoBehaviour runtime, float targetValue)
        {
            if (panel == null) return;
            if (AttatchHorizontalScrollBar(panel) == null) return;

            targetValue = Mathf.Clamp01(targetValue);
            runtime.StartCoroutine(Scroll(panel.horizontalScrollBar, targetValue));
        }

        public static void AutoVerticalScroll(this UIScrollView panel, MonoBehaviour runtime, int targetIdx, int totalCount)
        {
            AutoVerticalScroll(panel, runtime, CalcDelta(targetIdx, totalCount));
        }

        public static void AutoHorizontalScroll(this UIScrollView panel, MonoBehaviour runtime, int targetIdx, int totalCount)
        {
            AutoHorizontalScroll(panel, runtime, CalcDelta(targetIdx, totalCount));
        }

        /// <summary>
        /// Maps an index to a fraction: index 3 of 10 gives 0.3. A total of zero or less gives 0
        /// instead of dividing by zero. Results outside 0..1 are clamped by the caller.
        /// </summary>
        private static float CalcDelta(int targetIdx, int totalCount)
        {
            return totalCount > 0 ? (float)targetIdx / totalCount : 0f;
        }

        private static IEnumerator Scroll(UIScrollView panel, float targetValue)
        {
            var scrollBar = (panel.verticalScrollBar != null) ? panel.verticalScrollBar : panel.horizontalScrollBar;
            // Runs once per frame until both values agree after RoundTo; Lerp only approaches the
            // target, so the rounding is what lets the loop end.
            while (((double)scrollBar.value).RoundTo(round_position) != ((double)targetValue).RoundTo(round_position))
            {
                scrollBar.value = Mathf.Lerp(scrollBar.value, targetValue, Time.fixedDeltaTime * ScrollSpeed);
                yield return null;
            }
        }

        private static IEnumerator Scroll(UIProgressBar scrollBar, float targetValue)
        {
            while (((double)scrollBar.value).RoundTo(round_position) != ((double)targetValue).RoundTo(round_position))
            {
                scrollBar.value = Mathf.Lerp(scrollBar.value, targetValue, Time.fixedDeltaTime * ScrollSpeed);
                yield return null;
            }
        }

        private static UIProgressBar AttatchVerticalScrollBar(UIScrollView panel)
        {
            if (panel.verticalScrollBar == null)
            {
                // A new GameObject is attached under the scroll view's parent and given a
                // UIProgressBar to serve as the scroll bar.
                GameObject scrollBarObj = GameObjectUtils.AttatchObject(panel.transform.parent, new GameObject());
                panel.verticalScrollBar = scrollBarObj.AddComponent<UIProgressBar>();
                // Invoke calls the scroll view's Start by name after 0.01 seconds, so it runs
                // again with the new bar assigned.
                panel.Invoke("Start", 0.01f);
            }

            return panel.verticalScrollBar;
        }

        private static UIProgressBar AttatchHorizontalScrollBar(UIScrollView panel)
        {
            if (panel.horizontalScrollBar == null)
            {
                GameObject scrollBarObj = GameObjectUtils.AttatchObject(panel.transform.parent, new GameObject());
                panel.horizontalScrollBar = scrollBarObj.AddComponent<UIProgressBar>();
                panel.Invoke("Start", 0.01f);
            }

            return panel.horizontalScrollBar;
        }

        public static bool CanHorizontalMove(this UIScrollView scrollView)
        {
            UIGrid grid = scrollView.GetComponentInChildren<UIGrid>();
            // Resets before measuring. Grid width is cellWidth times child count, e.g. 200 × 5 =
            // 1000; a clip region 800 wide gives true.
            scrollView.ResetPosition();

            float gridWidth = grid.cellWidth * grid.GetChildList().Count;
            var panelWidth = scrollView.panel.finalClipRegion.z;

            return panelWidth < gridWidth;
        }

        public static void NaturalHorizontalMove(this UIScrollView scrollView, Transform itemTM)
        {
            var grid = scrollView.GetComponentInChildren<UIGrid>();
            scrollView.ResetPosition();

            var gridWidth = grid.cellWidth * grid.GetChildList().Count;
            var panelWidth = scrollView.panel.finalClipRegion.z;
            // Pushes the content a huge distance and clamps it back, so every call starts from the
            // same bound whatever the previous scroll was.
            scrollView.MoveRelative(new Vector3(100000, 0, 0));
            scrollView.RestrictWithinBounds(true);

            if (panelWidth < gridWidth)
            {
                // Brings the item's cell center to the panel center. An item at x 600, panel width
                // 800 and cell 200 give -600 + 400 - 100 = -300; the clamp after it keeps end
                // items at the edge.
                var x = itemTM.localPosition.x * -1 + scrollView.panel.width * 0.5f - grid.cellWidth * 0.5f;
                scrollView.MoveRelative(new Vector3(x, 0, 0));
                scrollView.RestrictWithinBounds(true);
            }
            else
            {
                // Content narrower than the panel: a grid 600 wide in a panel 800 wide moves by
                // -100, half the spare width.
                scrollView.MoveRelative(new Vector3((gridWidth - panelWidth) * 0.5f, 0, 0));
                scrollView.RestrictWithinBounds(true);
            }
        }

        public static void NaturalHorizontalScroll(this UIScrollView scrollView, Transform endtItemTM, float strength)
        {
            scrollView.ResetPosition();
            var startPos = scrollView.transform.localPosition;
            NaturalHorizontalMove(scrollView, endtItemTM);
            var endPos = scrollView.transform.localPosition;
            // Undoes the instant move so the view shows the start position, then SpringPanel
            // animates it to endPos.
            scrollView.MoveRelative(startPos - endPos);
            SpringPanel.Begin(scrollView.gameObject, endPos, strength);
        }

        public static void NaturalHorizontalScroll(this UIScrollView scrollView, Transform beginItemTM, Transform endtItemTM, float strength)
        {
            scrollView.ResetPosition();
            NaturalHorizontalMove(scrollView, endtItemTM);
            var targetPos = scrollView.transform.localPosition;

            // Jumps instantly to the begin item, so the spring runs from there to the end item's
            // position computed above.
            NaturalHorizontalMove(scrollView, beginItemTM);

            SpringPanel.Begin(scrollView.gameObject, targetPos, strength);
        }
    }
}
