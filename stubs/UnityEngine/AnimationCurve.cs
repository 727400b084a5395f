// Stand-in for the Unity engine: UnityEngine.AnimationCurve (computes for real).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Keys sorted by time; between two keys the curve is the cubic Hermite spline of their values and tangents.
    // An infinite tangent makes a step. Outside the keys the curve follows preWrapMode and postWrapMode.
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField]
        List<Keyframe> m_Curve = new List<Keyframe>();
        [SerializeField]
        WrapMode m_PreInfinity = WrapMode.ClampForever;
        [SerializeField]
        WrapMode m_PostInfinity = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null)
            {
                SetKeys(keys);
            }
        }

        public AnimationCurve()
        {
        }

        public Keyframe[] keys
        {
            get { return m_Curve.ToArray(); }
            set { SetKeys(value); }
        }

        public Keyframe this[int index]
        {
            get { return m_Curve[index]; }
        }

        public int length
        {
            get { return m_Curve.Count; }
        }

        public WrapMode preWrapMode
        {
            get { return m_PreInfinity; }
            set { m_PreInfinity = value; }
        }

        public WrapMode postWrapMode
        {
            get { return m_PostInfinity; }
            set { m_PostInfinity = value; }
        }

        void SetKeys(Keyframe[] keys)
        {
            m_Curve.Clear();
            if (keys == null)
            {
                return;
            }
            m_Curve.AddRange(keys);
            SortKeys();
        }

        void SortKeys()
        {
            // A stable sort by time.
            Keyframe[] sorted = m_Curve.ToArray();
            int[] order = new int[sorted.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            float[] times = new float[sorted.Length];
            for (int i = 0; i < times.Length; i++)
            {
                times[i] = sorted[i].time;
            }
            Array.Sort(order, (a, b) =>
            {
                int c = times[a].CompareTo(times[b]);
                return c != 0 ? c : a.CompareTo(b);
            });
            m_Curve.Clear();
            for (int i = 0; i < order.Length; i++)
            {
                m_Curve.Add(sorted[order[i]]);
            }
        }

        public float Evaluate(float time)
        {
            int count = m_Curve.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1)
            {
                return m_Curve[0].value;
            }
            float start = m_Curve[0].time;
            float end = m_Curve[count - 1].time;
            float span = end - start;
            if (time < start)
            {
                time = WrapTime(time, start, span, m_PreInfinity);
            }
            else if (time > end)
            {
                time = WrapTime(time, start, span, m_PostInfinity);
            }
            if (time <= start)
            {
                return m_Curve[0].value;
            }
            if (time >= end)
            {
                return m_Curve[count - 1].value;
            }
            int lo = 0;
            int hi = count - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (m_Curve[mid].time <= time)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            return HermiteInterpolate(m_Curve[lo], m_Curve[hi], time);
        }

        static float WrapTime(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f)
            {
                return start;
            }
            switch (mode)
            {
                case WrapMode.Loop:
                    return start + Mathf.Repeat(time - start, span);
                case WrapMode.PingPong:
                    return start + Mathf.PingPong(time - start, span);
                default:
                    return time;
            }
        }

        static float HermiteInterpolate(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k0.value;
            }
            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1))
            {
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        // Adds a key with smooth tangents; -1 when a key is already at that time.
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0)
            {
                SmoothTangents(index, 0f);
            }
            return index;
        }

        // Adds the key as given; -1 when a key is already at that time.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Curve.Count && m_Curve[index].time < key.time)
            {
                index++;
            }
            if (index < m_Curve.Count && m_Curve[index].time == key.time)
            {
                return -1;
            }
            m_Curve.Insert(index, key);
            return index;
        }

        // Replaces the key at index; returns its new index, or -1 when another key is at its time.
        public int MoveKey(int index, Keyframe key)
        {
            if (index < 0 || index >= m_Curve.Count)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            for (int i = 0; i < m_Curve.Count; i++)
            {
                if (i != index && m_Curve[i].time == key.time)
                {
                    // Here a clash refuses the move and leaves the key as it was; Unity instead
                    // moves it, keeping the key's old time.
                    return -1;
                }
            }
            m_Curve.RemoveAt(index);
            return AddKey(key);
        }

        public void RemoveKey(int index)
        {
            if (index < 0 || index >= m_Curve.Count)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            m_Curve.RemoveAt(index);
        }

        // Makes the key's in and out tangents one slope from its neighbours (weight 0: their average).
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= m_Curve.Count)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            int count = m_Curve.Count;
            Keyframe key = m_Curve[index];
            float slope = 0f;
            if (count >= 2)
            {
                if (index == 0)
                {
                    slope = Slope(m_Curve[0], m_Curve[1]);
                }
                else if (index == count - 1)
                {
                    slope = Slope(m_Curve[count - 2], m_Curve[count - 1]);
                }
                else
                {
                    float before = Slope(m_Curve[index - 1], key);
                    float after = Slope(key, m_Curve[index + 1]);
                    slope = (1f + weight) * 0.5f * before + (1f - weight) * 0.5f * after;
                }
            }
            key.inTangent = slope;
            key.outTangent = slope;
            m_Curve[index] = key;
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            if (dt == 0f)
            {
                return 0f;
            }
            return (b.value - a.value) / dt;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, tangent),
                new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public override bool Equals(object o)
        {
            return Equals(o as AnimationCurve);
        }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (m_PreInfinity != other.m_PreInfinity || m_PostInfinity != other.m_PostInfinity || m_Curve.Count != other.m_Curve.Count)
            {
                return false;
            }
            for (int i = 0; i < m_Curve.Count; i++)
            {
                Keyframe a = m_Curve[i];
                Keyframe b = other.m_Curve[i];
                if (a.time != b.time || a.value != b.value || a.inTangent != b.inTangent || a.outTangent != b.outTangent)
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            for (int i = 0; i < m_Curve.Count; i++)
            {
                hash = hash * 31 + m_Curve[i].time.GetHashCode();
                hash = hash * 31 + m_Curve[i].value.GetHashCode();
            }
            return hash;
        }
    }
}
