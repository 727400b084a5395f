/*
 * Animates a color from a start value to an end value over a set time and pushes each frame's
 * color to a list of effect objects. Play arms the animation and enables the component. Update
 * advances time with scaled or unscaled delta and lerps between the two colors. When time reaches
 * the length, the component stops and then invokes the optional end callback. Restore returns to
 * white either at once or by fading from the current color.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorEffect : MonoBehaviour
{
    public delegate void AnimEventFunc();

    GameObject targetObject;
    List<EffectObject> targetEffects;

    float? animLength = null;
    float? animTime;

    Color colorStart;
    Color colorEnd;

    bool isRealTime = false;

    AnimEventFunc onAnimEnd = null;

    public Color current { get; private set; }
    /// <summary>
    /// True only between Play and the end of the run. A null time or length, or a time at or past
    /// the length, counts as stopped.
    /// </summary>
    public bool isPlaying { get { return animTime.HasValue && animLength.HasValue && animTime.Value < animLength.Value; } }
    protected Color RestoreColor { get { return Color.white; } }
    
    // 전체 대상
    public void SetTarget(GameObject go)
    {
        targetObject = go;
    }

    public void SetTarget(List<EffectObject> effects)
    {
        targetEffects = effects;
    }

    // 색상 변경
    public void Play(Color start, Color end, float length, AnimEventFunc endFunc, bool realtime = false)
    {
        colorStart = start;
        colorEnd = end;
        animLength = length;
        onAnimEnd = endFunc;
        isRealTime = realtime;

        animTime = 0;
        // A zero or negative length leaves the component disabled, so the animation never runs and
        // the end callback never fires.
        enabled = length > 0;
    }

    public void Stop()
    {
        animTime = null;
        enabled = false;
    }

    public void Restore(float fadeTime = 0)
    {
        // With no fade, the color snaps to white and is applied immediately, which cancels any
        // running animation.
        if (fadeTime == 0f)
        {
            current = RestoreColor;
            animTime = null;
            Apply();
        }
        else
        {
            Play(current, RestoreColor, fadeTime, null);
        }
    }
    #region RICH UNITY

    void Start()
    {
        enabled = isPlaying;
    }
    void Awake()
    {
        SetTarget(this.gameObject);
        current = Color.white;
    }
    void Update()
    {
        if (!isPlaying)
            return;

        animTime += isRealTime ? Time.unscaledDeltaTime : Time.deltaTime;

        // For example, a length of 0.5 and a time of 0.25 give 0.5, halfway between the colors.
        // Any overshoot past the length is clamped to 1.
        float percent = Mathf.Clamp01(animTime.Value / animLength.Value);

        current = Color.Lerp(colorStart, colorEnd, percent);

        Apply();

        if (animTime.Value >= animLength.Value)
        {
            OnAnimEnd();
            return;
        }
    }
    #endregion

    /// <summary>
    /// Skips effects for which EffectObject.IsUsing returns false. When no list is set, nothing is
    /// tinted.
    /// </summary>
    void Apply()
    {
        // 이펙트 색조
        if (targetEffects != null && targetEffects.Count > 0)
        {
            for (int i = 0; i < targetEffects.Count; i++)
            {
                var effect = targetEffects[i];
                if (!EffectObject.IsUsing(effect))
                    continue;

                effect.ApplyEffectColor(current);
            }
            return;
        }
    }

    void OnAnimEnd()
    {
        // Stop runs before the callback so that a callback which calls Play again starts a fresh
        // run.
        Stop();

        if (onAnimEnd != null)
            onAnimEnd();
    }
}
