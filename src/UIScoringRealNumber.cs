/*
 * Fractional scorer: it defaults to 0 within 0..double.MaxValue, interpolates linearly, and
 * formats the value with formatString.
 */
using UnityEngine;

public class UIScoringRealNumber : UIScoringBase<double>
{
    protected override void Init()
    {
        Init(0d, 0d, double.MaxValue);
    }

    protected override double CalcValue(double from, double to, float t)
    {
        if (t <= 0f) return from;
        // The endpoints return from and to unchanged, so a finished step lands on the exact
        // target.
        if (t >= 1f) return to;

        double interval = to - from;           // a = to - from  (from->to 구간 전체의 간격)
        double newInterval = interval * t;     // b = a * t  (from부터 현재 지점까지의 간격)
        double ret = from + newInterval;       // from + b

        return ret;
    }

    protected override float GetSliderValue()
    {
        // With the default bounds the ratio is about value / double.MaxValue, so the slider stays
        // near 0 until real bounds come through Init; a zero-width range returns 0.
        double range = valueMax - valueMin;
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
