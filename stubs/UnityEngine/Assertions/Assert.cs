// Stand-in for the Unity engine: UnityEngine.Assertions.Assert (checks that throw AssertionException when they fail).
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            IsTrue(condition, null);
        }

        /// <summary>
        /// Always checked here, while Unity strips Assert calls from builds that don't define
        /// UNITY_ASSERTIONS.
        /// </summary>
        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
                throw new AssertionException("Value was False", message);
        }

        public static void IsNotNull(object value)
        {
            IsNotNull(value, null);
        }

        // A destroyed engine object counts as null, as in Unity.
        public static void IsNotNull(object value, string message)
        {
            Object o = value as Object;
            bool isNull = value == null || (o != null && o == null);
            if (isNull)
                throw new AssertionException("Value was Null", message);
        }

        public static void AreEqual<T>(T expected, T actual)
        {
            AreEqual(expected, actual, null);
        }

        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!EqualityComparer<T>.Default.Equals(actual, expected))
                throw new AssertionException("Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
    }
}
