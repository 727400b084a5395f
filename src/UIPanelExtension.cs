/*
 * Fades a panel's alpha to 0 or 1 over unscaled time, then calls an optional callback. An inactive
 * panel is left unchanged and its callback never runs.
 */
using System;
using System.Collections;
using Marlboro.Common;
using UnityEngine;

public static class UIPanelExtension
{
    public static void FadeOut(this UIPanel panel, System.Action onFadeEnd)
    {
        if (panel.gameObject.activeInHierarchy)
        {
            panel.StartCoroutine(ProcessFade(panel, panel.alpha, 0f, onFadeEnd));
        }
    }

    public static void FadeIn(this UIPanel panel, System.Action onFadeEnd = null)
    {
        if (panel.gameObject.activeInHierarchy)
        {
            panel.StartCoroutine(ProcessFade(panel, panel.alpha, 1f, onFadeEnd));
        }
    }

    private static IEnumerator ProcessFade(UIPanel panel, float from, float to, Action onFadeEnd)
    {
        var lerpTime = 0f;

        while (true)
        {
            // Grows by three times RealTime.deltaTime each frame, so a full fade takes about a
            // third of a second.
            lerpTime += RealTime.deltaTime * 3f;
            panel.alpha = Mathf.Lerp(from, to, lerpTime);
            if (((double)Mathf.Abs(panel.alpha - to)).RoundTo(2) <= 0.01f)
                break;
            yield return null;
        }
        
        // The loop stops within about 0.01 of the target, so alpha is snapped to the exact value
        // before the callback.
        panel.alpha = to;

        if (onFadeEnd != null)
            onFadeEnd();
    }
}
