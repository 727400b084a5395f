// Stand-in for Prime31's plugins: Prime31.Utils (logObject writes an object, fields and all, to the player log).
using System;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
    public static class Utils
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static void logObject(object obj)
        {
            if (obj == null)
            {
                Debug.Log("null");
                return;
            }
            string text;
            try
            {
                text = JsonSerializer.Serialize(obj, obj.GetType(), Options);
            }
            catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException)
            {
                text = obj.ToString();
            }
            Debug.Log(text);
        }
    }
}
