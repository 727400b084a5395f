// Stand-in for iTween: iTween (a tween is a component on its target that moves or punches the target's transform
// over game time with iTween's easing curves, then sends its "oncomplete" message and leaves).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInOutCirc,
        linear,
        spring,
        easeInBounce,
        easeOutBounce,
        easeInOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeInElastic,
        easeOutElastic,
        easeInOutElastic,
        punch,
    }

    private enum Method
    {
        MoveTo,
        PunchScale,
    }

    private Method method;
    private Hashtable args;
    private EaseType easeType = EaseType.easeOutExpo;
    private float duration = 1f;
    private float delay;
    private float elapsed;
    private bool running;
    private bool isLocal;
    private bool ignoreTimeScale;
    private Vector3 from;
    private Vector3 to;

    // Keys and values in pairs, as iTween's calls take them: Hash("position", p, "time", 1f...).
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        // Here an odd count drops the last value and a repeated key keeps the later value, whereas
        // iTween's Hash logs an error and returns null on an odd count and throws on a repeated
        // key.
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return table;
    }

    // Moves the target to "position" (or "x", "y", "z"), world or "islocal", over "time" seconds or at "speed"
    // units a second, after "delay", on "easetype" (default easeOutExpo).
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Method.MoveTo, args);
    }

    // Shakes the target's scale by "amount" (or "x", "y", "z") over "time" seconds; it ends at its scale.
    public static void PunchScale(GameObject target, Hashtable args)
    {
        Launch(target, Method.PunchScale, args);
    }

    private static void Launch(GameObject target, Method method, Hashtable args)
    {
        if (target == null)
            return;
        foreach (iTween other in target.GetComponents<iTween>())
        {
            if (other.method == method)
                Destroy(other);
        }
        iTween tween = target.AddComponent<iTween>();
        tween.method = method;
        tween.args = args ?? new Hashtable();
        tween.ReadArgs();
    }

    private object Arg(string key)
    {
        return args.ContainsKey(key) ? args[key] : null;
    }

    private static float ToFloat(object value, float otherwise)
    {
        if (value == null)
            return otherwise;
        return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    private void ReadArgs()
    {
        // Only the keys read here and in Target, Begin and Complete have any effect in this stub,
        // so "looptype", "onstart" and "onupdate" are ignored, where iTween loops the tween and
        // calls those back.
        duration = ToFloat(Arg("time"), 1f);
        delay = ToFloat(Arg("delay"), 0f);
        isLocal = Arg("islocal") is bool && (bool)Arg("islocal");
        ignoreTimeScale = Arg("ignoretimescale") is bool && (bool)Arg("ignoretimescale");
        object ease = Arg("easetype");
        if (ease is EaseType)
            easeType = (EaseType)ease;
        else if (ease is string)
            Enum.TryParse((string)ease, true, out easeType);
        if (method == Method.PunchScale && ease == null)
            easeType = EaseType.punch;
    }

    private Vector3 Current()
    {
        if (method == Method.PunchScale)
            return transform.localScale;
        return isLocal ? transform.localPosition : transform.position;
    }

    private Vector3 Target(Vector3 start, string key)
    {
        Vector3 target = start;
        object value = Arg(key);
        if (value is Vector3)
            target = (Vector3)value;
        else if (value is Transform)
            target = isLocal ? ((Transform)value).localPosition : ((Transform)value).position;
        if (Arg("x") != null)
            target.x = ToFloat(Arg("x"), target.x);
        if (Arg("y") != null)
            target.y = ToFloat(Arg("y"), target.y);
        if (Arg("z") != null)
            target.z = ToFloat(Arg("z"), target.z);
        return target;
    }

    private void Begin()
    {
        running = true;
        from = Current();
        if (method == Method.MoveTo)
        {
            to = Target(from, "position");
            if (Arg("speed") != null)
            {
                float speed = ToFloat(Arg("speed"), 0f);
                duration = speed > 0f ? Vector3.Distance(from, to) / speed : 0f;
            }
        }
        else
        {
            to = Target(Vector3.zero, "amount");
        }
        Apply(0f);
    }

    private void Apply(float percentage)
    {
        if (method == Method.MoveTo)
        {
            float e = Ease(easeType, percentage);
            Vector3 p = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
            if (isLocal)
                transform.localPosition = p;
            else
                transform.position = p;
        }
        else
        {
            transform.localScale = new Vector3(from.x + Punch(to.x, percentage), from.y + Punch(to.y, percentage),
                from.z + Punch(to.z, percentage));
        }
    }

    private void Update()
    {
        float step = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!running)
        {
            delay -= step;
            if (delay > 0f)
                return;
            Begin();
            step = 0f;
        }
        elapsed += step;
        if (elapsed < duration)
        {
            Apply(elapsed / duration);
            return;
        }
        Apply(1f);
        if (method == Method.PunchScale)
            transform.localScale = from;
        Complete();
    }

    private void Complete()
    {
        Destroy(this);
        string message = Arg("oncomplete") as string;
        if (string.IsNullOrEmpty(message))
            return;
        GameObject receiver = Arg("oncompletetarget") as GameObject ?? gameObject;
        object parameter = Arg("oncompleteparams");
        if (parameter != null)
            receiver.SendMessage(message, parameter, SendMessageOptions.DontRequireReceiver);
        else
            receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }

    // A damped shake: nothing at the start and the end.
    private static float Punch(float amplitude, float value)
    {
        if (value <= 0f || value >= 1f || amplitude == 0f)
            return 0f;
        float sign = amplitude < 0f ? -1f : 1f;
        const float period = 0.3f;
        return sign * Mathf.Abs(amplitude) * Mathf.Pow(2f, -10f * value) * Mathf.Sin(value * (2f * Mathf.PI) / period);
    }

    // The eased share (0 at the start, 1 at the end) of the way done at time share t.
    private static float Ease(EaseType type, float t)
    {
        const float back = 1.70158f;
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.spring:
                t = Mathf.Clamp01(t);
                return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInOutQuad: return InOut(t, u => u * u);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - In3(1f - t);
            case EaseType.easeInOutCubic: return InOut(t, In3);
            case EaseType.easeInQuart: return t * t * t * t;
            case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case EaseType.easeInOutQuart: return InOut(t, u => u * u * u * u);
            case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
            case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeInOutQuint: return InOut(t, u => Mathf.Pow(u, 5f));
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case EaseType.easeInExpo: return Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo: return InOut(t, u => Mathf.Pow(2f, 10f * (u - 1f)));
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeInOutCirc: return InOut(t, u => 1f - Mathf.Sqrt(1f - u * u));
            case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
            case EaseType.easeOutBounce: return BounceOut(t);
            case EaseType.easeInOutBounce: return InOut(t, u => 1f - BounceOut(1f - u));
            case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
            case EaseType.easeOutBack: return 1f - BackIn(1f - t, back);
            case EaseType.easeInOutBack: return InOut(t, u => BackIn(u, back * 1.525f));
            case EaseType.easeInElastic: return ElasticIn(t);
            case EaseType.easeOutElastic: return 1f - ElasticIn(1f - t);
            case EaseType.easeInOutElastic: return InOut(t, ElasticIn);
            case EaseType.punch: return Punch(1f, t);
        }
        return t;
    }

    private static float In3(float u)
    {
        return u * u * u;
    }

    // The first half eases in, the second is the mirror of it.
    private static float InOut(float t, Func<float, float> easeIn)
    {
        if (t < 0.5f)
            return 0.5f * easeIn(t * 2f);
        return 1f - 0.5f * easeIn((1f - t) * 2f);
    }

    private static float BackIn(float t, float s)
    {
        return t * t * ((s + 1f) * t - s);
    }

    private static float BounceOut(float t)
    {
        if (t < 1f / 2.75f)
            return 7.5625f * t * t;
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    private static float ElasticIn(float t)
    {
        if (t <= 0f)
            return 0f;
        if (t >= 1f)
            return 1f;
        const float p = 0.3f;
        const float s = p / 4f;
        t -= 1f;
        return -(Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - s) * (2f * Mathf.PI) / p));
    }
}
