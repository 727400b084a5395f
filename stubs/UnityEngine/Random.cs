// Stand-in for the Unity engine: UnityEngine.Random (computes for real).
using System;

namespace UnityEngine
{
    // Unity's generator: xorshift128, seeded as Unity seeds it; seeded from the clock at start.
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField]
            int s0;
            [SerializeField]
            int s1;
            [SerializeField]
            int s2;
            [SerializeField]
            int s3;

            internal State(uint x, uint y, uint z, uint w)
            {
                s0 = (int)x;
                s1 = (int)y;
                s2 = (int)z;
                s3 = (int)w;
            }

            internal uint X { get { return (uint)s0; } }
            internal uint Y { get { return (uint)s1; } }
            internal uint Z { get { return (uint)s2; } }
            internal uint W { get { return (uint)s3; } }
        }

        /// <summary>
        /// Every call is served here from any thread, under this lock. Unity's Random may be used
        /// only from the main thread and throws elsewhere.
        /// </summary>
        static readonly object s_Lock = new object();
        static uint s_X;
        static uint s_Y;
        static uint s_Z;
        static uint s_W;
        static int s_Seed;

        static Random()
        {
            InitState((int)(DateTime.UtcNow.Ticks ^ (DateTime.UtcNow.Ticks >> 32)));
        }

        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_Seed = seed;
                s_X = (uint)seed;
                s_Y = s_X * 1812433253u + 1u;
                s_Z = s_Y * 1812433253u + 1u;
                s_W = s_Z * 1812433253u + 1u;
            }
        }

        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        public static State state
        {
            get
            {
                lock (s_Lock)
                {
                    return new State(s_X, s_Y, s_Z, s_W);
                }
            }
            set
            {
                lock (s_Lock)
                {
                    s_X = value.X;
                    s_Y = value.Y;
                    s_Z = value.Z;
                    s_W = value.W;
                }
            }
        }

        static uint NextUInt()
        {
            lock (s_Lock)
            {
                uint t = s_X ^ (s_X << 11);
                s_X = s_Y;
                s_Y = s_Z;
                s_Z = s_W;
                s_W = (s_W ^ (s_W >> 19)) ^ (t ^ (t >> 8));
                return s_W;
            }
        }

        // 0..1, both ends included.
        static float NextFloat()
        {
            return (NextUInt() & 0x007FFFFFu) * (1f / 8388607f);
        }

        // A float between min and max, both included.
        public static float Range(float min, float max)
        {
            float t = NextFloat();
            return min * t + (1f - t) * max;
        }

        // An int from min (included) to max (excluded); min when they are equal; (max, min] when min > max.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                uint dif = (uint)(max - min);
                return (int)(NextUInt() % dif) + min;
            }
            if (min > max)
            {
                uint dif = (uint)(min - max);
                return min - (int)(NextUInt() % dif);
            }
            return min;
        }

        [Obsolete("Use Random.Range instead")]
        public static float RandomRange(float min, float max)
        {
            return Range(min, max);
        }

        [Obsolete("Use Random.Range instead")]
        public static int RandomRange(int min, int max)
        {
            return Range(min, max);
        }

        public static float value
        {
            get { return NextFloat(); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float theta = Range(0f, Mathf.PI * 2f);
                float radius = (float)Math.Sqrt(Range(0f, 1f));
                return new Vector2(radius * (float)Math.Cos(theta), radius * (float)Math.Sin(theta));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float a = Range(0f, Mathf.PI * 2f);
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 dir = onUnitSphere;
                float radius = (float)Math.Pow(Range(0f, 1f), 1.0 / 3.0);
                return dir * radius;
            }
        }

        public static Quaternion rotation
        {
            // Here rotation just returns rotationUniform, so both draw the same way. In Unity they
            // are separate properties with different draws.
            get { return rotationUniform; }
        }

        // Shoemake's uniform random rotation.
        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = value;
                double u2 = value * Math.PI * 2.0;
                double u3 = value * Math.PI * 2.0;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return Quaternion.Normalize(new Quaternion(
                    (float)(a * Math.Sin(u2)),
                    (float)(a * Math.Cos(u2)),
                    (float)(b * Math.Sin(u3)),
                    (float)(b * Math.Cos(u3))));
            }
        }

        public static Color ColorHSV()
        {
            return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax)
        {
            return ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax)
        {
            return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color result = Color.HSVToRGB(h, s, v, true);
            result.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return result;
        }
    }
}
