/*
 * Whole-number scorer: it defaults to 0 within 0..long.MaxValue, interpolates by scaling the
 * difference in double and truncating, and shows the value with formatString.
 */
using UnityEngine;

public class UIScoringNaturalNumber : UIScoringBase<long>
{
    protected override void Init()
    {
        Init(0, 0, long.MaxValue);
    }

    protected override long CalcValue(long from, long to, float t)
    {
        if (t <= 0f) return from;
        if (t >= 1f) return to;

        long diff = to - from;
        // e.g. from 0 to 7 at t 0.5 gives 3.5, which the cast truncates toward zero, so the result
        // is 3.
        double diffRatio = (double)diff * t;

        long ret = from + (long)diffRatio;
        return ret;
    }

    protected override float GetSliderValue()
    {
        double range = valueMax - valueMin;
        // A zero-width range returns 0 instead of dividing by zero; with the default bounds the
        // ratio stays near 0.
        if (range == 0f) return 0f;

        double nowRange = valueCurrent - valueMin;
        double ratio = nowRange / range;

        return Mathf.Clamp01((float)ratio);
    }
    protected override string ConvertValueToString()
    {
        return valueCurrent.ToString(formatString);
    }
}
