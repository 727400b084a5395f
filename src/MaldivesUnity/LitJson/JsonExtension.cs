using System;
using System.Collections.Generic;

namespace MaldivesUnity.LitJson
{
	/// <summary>
	/// Helpers on JsonData that the services call: a key test that accepts a missing object, a typed
	/// read of one key, a typed list from an array; Initialize registers the conversions the project's
	/// answers need beyond JsonMapper's own.
	/// </summary>
	public static class JsonExtension
	{
		private static bool initialized;

		/// <summary>
		/// Registers once: a DateTime read from a number of ticks (the server's SERVER_TIME form, as
		/// CommonUtil.RefreshServerTime reads it).
		/// </summary>
		public static void Initialize()
		{
			if (JsonExtension.initialized)
			{
				return;
			}
			JsonExtension.initialized = true;
			JsonMapper.RegisterImporter<long, DateTime>((long ticks) => new DateTime(ticks));
			JsonMapper.RegisterImporter<int, DateTime>((int ticks) => new DateTime(ticks));
		}

		public static bool ContainsKey(this JsonData data, string key)
		{
			return data != null && data.ContainsKey(key);
		}

		public static T GetValue<T>(this JsonData data, string key)
		{
			return JsonMapper.ToObject<T>(data[key]);
		}

		/// <summary>
		/// The value of a key as T; T's default where the object lacks the key or holds null there.
		/// </summary>
		public static T GetObject<T>(this JsonData data, string key)
		{
			if (!data.ContainsKey(key) || data[key] == null)
			{
				return default(T);
			}
			return JsonMapper.ToObject<T>(data[key]);
		}

		/// <summary>
		/// Puts a value under a key of an object (a list or a typed object as its JSON).
		/// </summary>
		public static void AddObject<T>(this JsonData data, string key, T value)
		{
			data[key] = JsonData.From(value);
		}

		/// <summary>
		/// As GetObject: the callers test the answer's optional blocks (WEALTH_DATA, ...) for null.
		/// </summary>
		public static T ToObject<T>(this JsonData data, string key)
		{
			return data.GetObject<T>(key);
		}

		/// <summary>
		/// The items of a JSON array as a list of T (an empty list for null).
		/// </summary>
		public static List<T> ParseArray<T>(this JsonData data)
		{
			if (data == null)
			{
				return new List<T>();
			}
			return JsonMapper.ToObject<List<T>>(data);
		}
	}
}
