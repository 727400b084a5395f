// Stands in for the game's server: reading and writing the JSON of requests, answers and the state
// (System.Text.Json.Nodes). Keys are looked up without regard to case, as the client's mapper does; numbers
// and booleans are also read from strings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Json
	{
		private static readonly JsonNodeOptions NodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

		// Text as it is (names in any script), escaping only what JSON needs.
		private static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { WriteIndented = false, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>
		/// A JSON object from text; an empty or blank text is an empty object.
		/// </summary>
		public static JsonObject ParseObject(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return Json.NewObject();
			}
			JsonNode node = JsonNode.Parse(text, Json.NodeOptions, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			JsonObject obj = node as JsonObject;
			if (obj == null)
			{
				throw new FormatException("not a JSON object");
			}
			return obj;
		}

		public static JsonObject NewObject()
		{
			return new JsonObject(Json.NodeOptions);
		}

		public static string Write(JsonNode node)
		{
			return node == null ? "null" : node.ToJsonString(Json.WriteOptions);
		}

		public static string WriteFile(JsonNode node)
		{
			return node.ToJsonString(Json.FileOptions);
		}

		/// <summary>
		/// A copy that can be put into another object (a node has one parent).
		/// </summary>
		public static JsonNode Copy(JsonNode node)
		{
			return node == null ? null : node.DeepClone();
		}

		public static JsonObject CopyObject(JsonNode node)
		{
			JsonObject obj = node as JsonObject;
			return obj == null ? Json.NewObject() : Json.ParseObject(Json.Write(obj));
		}

		public static JsonNode Get(JsonObject obj, string key)
		{
			if (obj == null)
			{
				return null;
			}
			JsonNode value;
			if (obj.TryGetPropertyValue(key, out value))
			{
				return value;
			}
			foreach (KeyValuePair<string, JsonNode> pair in obj)
			{
				if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
				{
					return pair.Value;
				}
			}
			return null;
		}

		public static bool Has(JsonObject obj, string key)
		{
			return Json.Get(obj, key) != null;
		}

		public static JsonObject Object(JsonObject obj, string key)
		{
			return Json.Get(obj, key) as JsonObject;
		}

		public static JsonArray Array(JsonObject obj, string key)
		{
			return Json.Get(obj, key) as JsonArray;
		}

		/// <summary>
		/// The object under a key, made (empty) when there is none.
		/// </summary>
		public static JsonObject Section(JsonObject obj, string key)
		{
			JsonObject section = Json.Object(obj, key);
			if (section == null)
			{
				section = Json.NewObject();
				obj[key] = section;
			}
			return section;
		}

		/// <summary>
		/// The array under a key, made (empty) when there is none.
		/// </summary>
		public static JsonArray List(JsonObject obj, string key)
		{
			JsonArray list = Json.Array(obj, key);
			if (list == null)
			{
				list = new JsonArray();
				obj[key] = list;
			}
			return list;
		}

		public static long Long(JsonNode node, long fallback = 0)
		{
			JsonValue value = node as JsonValue;
			if (value == null)
			{
				return fallback;
			}
			switch (value.GetValueKind())
			{
			case JsonValueKind.Number:
				return Json.ParseLong(value.ToJsonString(), fallback);
			case JsonValueKind.String:
				return Json.ParseLong(value.GetValue<string>(), fallback);
			case JsonValueKind.True:
				return 1;
			case JsonValueKind.False:
				return 0;
			}
			return fallback;
		}

		/// <summary>
		/// A whole number from its text ("12", "12.0", "1.2E3"); a fraction is cut off.
		/// </summary>
		private static long ParseLong(string text, long fallback)
		{
			long l;
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			{
				return l;
			}
			double d;
			if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
			{
				return (long)d;
			}
			return fallback;
		}

		public static long Long(JsonObject obj, string key, long fallback = 0)
		{
			return Json.Long(Json.Get(obj, key), fallback);
		}

		public static int Int(JsonObject obj, string key, int fallback = 0)
		{
			return (int)Json.Long(Json.Get(obj, key), fallback);
		}

		public static double Double(JsonObject obj, string key, double fallback = 0)
		{
			JsonValue value = Json.Get(obj, key) as JsonValue;
			if (value == null)
			{
				return fallback;
			}
			double d;
			string text = value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
			if ((value.GetValueKind() == JsonValueKind.Number || value.GetValueKind() == JsonValueKind.String)
				&& double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
			{
				return d;
			}
			return fallback;
		}

		public static string String(JsonObject obj, string key, string fallback = null)
		{
			JsonValue value = Json.Get(obj, key) as JsonValue;
			if (value == null)
			{
				return fallback;
			}
			switch (value.GetValueKind())
			{
			case JsonValueKind.String:
				return value.GetValue<string>();
			case JsonValueKind.Number:
			case JsonValueKind.True:
			case JsonValueKind.False:
				return value.ToJsonString();
			}
			return fallback;
		}

		public static bool Bool(JsonObject obj, string key, bool fallback = false)
		{
			JsonValue value = Json.Get(obj, key) as JsonValue;
			if (value == null)
			{
				return fallback;
			}
			switch (value.GetValueKind())
			{
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			case JsonValueKind.Number:
				return Json.Long(value) != 0;
			case JsonValueKind.String:
				string s = value.GetValue<string>();
				return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(s, "Y", StringComparison.OrdinalIgnoreCase);
			}
			return fallback;
		}

		/// <summary>
		/// The items of an array that are objects.
		/// </summary>
		public static IEnumerable<JsonObject> Objects(JsonArray array)
		{
			if (array == null)
			{
				yield break;
			}
			foreach (JsonNode node in array)
			{
				JsonObject obj = node as JsonObject;
				if (obj != null)
				{
					yield return obj;
				}
			}
		}

		/// <summary>
		/// The first object of an array whose key holds the number.
		/// </summary>
		public static JsonObject Find(JsonArray array, string key, long value)
		{
			foreach (JsonObject obj in Json.Objects(array))
			{
				if (Json.Has(obj, key) && Json.Long(obj, key) == value)
				{
					return obj;
				}
			}
			return null;
		}
	}
}
