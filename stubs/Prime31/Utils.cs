// Stand-in for Prime31's plugins: Prime31.Utils (logObject writes an object, fields and all, to the player log).
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
    public static class Utils
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static void logObject(object obj)
        {
            Debug.Log(obj == null ? "null" : JsonSerializer.Serialize(obj, obj.GetType(), Options));
        }
    }
}
