// Stand-in for PlayMaker: reads the plain text of a graph's values (an action's field, a variable's value) as a
// value of the field's type.
using System;
using System.Globalization;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    internal static class FsmText
    {
        private static float[] Floats(string text, int count)
        {
            string[] parts = text.Split(',');
            float[] v = new float[count];
            for (int i = 0; i < count && i < parts.Length; i++)
                v[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            return v;
        }

        // The plain value a variable class holds (FsmFloat: float ...), or null for a type that is not one.
        internal static Type ValueTypeOf(Type variableType)
        {
            if (variableType == typeof(FsmFloat))
                return typeof(float);
            if (variableType == typeof(FsmInt))
                return typeof(int);
            if (variableType == typeof(FsmBool))
                return typeof(bool);
            if (variableType == typeof(FsmString))
                return typeof(string);
            if (variableType == typeof(FsmVector3))
                return typeof(Vector3);
            if (variableType == typeof(FsmGameObject))
                return typeof(GameObject);
            return null;
        }

        internal static object Parse(string text, Type type)
        {
            if (type == typeof(string))
                return text ?? "";
            if (string.IsNullOrEmpty(text) || text == "null")
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(bool))
                return text.Trim() == "1" || text.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type.IsEnum)
                return Enum.Parse(type, text.Replace('|', ','), true);
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2))
            {
                float[] v = Floats(text, 2);
                return new Vector2(v[0], v[1]);
            }
            if (type == typeof(Vector3))
            {
                float[] v = Floats(text, 3);
                return new Vector3(v[0], v[1], v[2]);
            }
            if (type == typeof(Color))
            {
                float[] v = Floats(text, 4);
                return new Color(v[0], v[1], v[2], text.Split(',').Length > 3 ? v[3] : 1f);
            }
            throw new FormatException("cannot read '" + text + "' as " + type.Name);
        }
    }
}
