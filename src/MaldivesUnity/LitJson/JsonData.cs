/*
 * Keeps one JSON value as a tagged union: type says which field is live, and an object pairs a
 * dictionary for lookup with a key list that fixes the order keys were first set.
 * JsonMapper.ReadData builds trees of these from LitJson's reader; the indexers, Add and AddObject
 * build request packets; WriteTo feeds a tree to LitJson's JsonWriter. The operators and As*
 * readers convert held values to CLR values, parsing strings where a number or boolean is asked
 * for. A child slot may hold a C# null, which stands for JSON null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace MaldivesUnity.LitJson
{
	/// <summary>
	/// One JSON value: an object (keys kept in order), an array, a string, a number or a boolean. A new
	/// JsonData holds nothing (None) and becomes an object or an array by its first use. Packets to the
	/// game server and its answers are JsonData; JsonMapper turns them into typed objects and back.
	/// Text is read and written by the LitJson package (JsonMapper.ToObject, ToJson).
	/// </summary>
	public class JsonData : IEnumerable, IEquatable<JsonData>
	{
		/// <summary>
		/// Int and Long both keep their number in longValue, so narrowing a Long to Int only
		/// changes this tag.
		/// </summary>
		private JsonType type;
		private bool boolValue;
		private long longValue;
		private double doubleValue;
		private string stringValue;
		/// <summary>
		/// list exists only while the type is Array; map and keys exist only while it is Object,
		/// with keys holding each map key once.
		/// </summary>
		private List<JsonData> list;
		private Dictionary<string, JsonData> map;
		private List<string> keys;

		public JsonData()
		{
		}

		public JsonData(bool value)
		{
			this.type = JsonType.Boolean;
			this.boolValue = value;
		}

		public JsonData(int value)
		{
			this.type = JsonType.Int;
			this.longValue = value;
		}

		public JsonData(long value)
		{
			this.type = JsonType.Long;
			this.longValue = value;
		}

		public JsonData(double value)
		{
			this.type = JsonType.Double;
			this.doubleValue = value;
		}

		public JsonData(string value)
		{
			this.type = JsonType.String;
			this.stringValue = value;
		}

		//--------------------------------------------------------------
		public static JsonData From(object value)
		{
			if (value == null)
			{
				// A null input becomes a null child, which Write turns into JSON null.
				return null;
			}
			if (value is JsonData)
			{
				return (JsonData)value;
			}
			if (value is bool)
			{
				return new JsonData((bool)value);
			}
			if (value is string)
			{
				return new JsonData((string)value);
			}
			// Enums become their number, narrowed to Int when it fits.
			if (value is Enum)
			{
				return new JsonData(Convert.ToInt64(value, CultureInfo.InvariantCulture)).Narrowed();
			}
			if (value is int || value is short || value is byte || value is sbyte || value is ushort || value is char)
			{
				return new JsonData(Convert.ToInt32(value, CultureInfo.InvariantCulture));
			}
			// A ulong above long.MaxValue makes Convert.ToInt64 throw OverflowException.
			if (value is long || value is uint || value is ulong)
			{
				return new JsonData(Convert.ToInt64(value, CultureInfo.InvariantCulture)).Narrowed();
			}
			if (value is float || value is double || value is decimal)
			{
				return new JsonData(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
			// Anything else, such as a list or a typed packet, goes through JsonMapper as text and
			// back, giving a fresh tree that later changes to the source do not reach.
			return JsonMapper.ToObject(JsonMapper.ToJson(value));
		}

		private JsonData Narrowed()
		{
			// Example: 5L becomes Int, while 3000000000 stays Long because it is above
			// int.MaxValue.
			if (this.type == JsonType.Long && this.longValue >= int.MinValue && this.longValue <= int.MaxValue)
			{
				this.type = JsonType.Int;
			}
			return this;
		}

		//--------------------------------------------------------------
		public bool IsArray { get { return this.type == JsonType.Array; } }
		public bool IsObject { get { return this.type == JsonType.Object; } }

		public JsonType GetJsonType()
		{
			return this.type;
		}

		/// <summary>
		/// Makes this an empty value of the given type (an empty array or object, 0, "", false).
		/// </summary>
		public void SetJsonType(JsonType type)
		{
			// A value already of the requested type is left as it is, so calling this on a filled
			// array or object keeps its items and keys.
			if (this.type == type)
			{
				return;
			}
			this.type = type;
			this.list = null;
			this.map = null;
			this.keys = null;
			this.boolValue = false;
			this.longValue = 0;
			this.doubleValue = 0;
			this.stringValue = (type == JsonType.String) ? string.Empty : null;
			if (type == JsonType.Array)
			{
				this.list = new List<JsonData>();
			}
			else if (type == JsonType.Object)
			{
				this.map = new Dictionary<string, JsonData>();
				this.keys = new List<string>();
			}
		}

		/// <summary>
		/// Makes this an empty array, so that an empty list is sent as [].
		/// </summary>
		public void DeclareArray()
		{
			this.SetJsonType(JsonType.Array);
		}

		private void EnsureObject()
		{
			// A fresh value becomes an object on its first keyed use; an array or plain value
			// throws instead of being changed.
			if (this.type == JsonType.None)
			{
				this.SetJsonType(JsonType.Object);
			}
			if (this.type != JsonType.Object)
			{
				throw new InvalidOperationException("JsonData is a " + this.type + ", not an object");
			}
		}

		private void EnsureArray()
		{
			if (this.type == JsonType.None)
			{
				this.SetJsonType(JsonType.Array);
			}
			if (this.type != JsonType.Array)
			{
				throw new InvalidOperationException("JsonData is a " + this.type + ", not an array");
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		/// The number of items of an array or of keys of an object (0 for a value not yet used).
		/// </summary>
		public int Count
		{
			get
			{
				if (this.type == JsonType.Array)
				{
					return this.list.Count;
				}
				if (this.type == JsonType.Object)
				{
					return this.keys.Count;
				}
				if (this.type == JsonType.None)
				{
					return 0;
				}
				// Strings, numbers and booleans have no count.
				throw new InvalidOperationException("JsonData is a " + this.type + ", not a collection");
			}
		}

		public ICollection<string> Keys
		{
			get
			{
				// On a fresh value this makes an empty object; the returned view follows later
				// additions but cannot be edited.
				this.EnsureObject();
				return this.keys.AsReadOnly();
			}
		}

		/// <summary>
		/// The value of a key of an object. Reading a key the object lacks throws KeyNotFoundException,
		/// as LitJson does; callers test optional keys with ContainsKey first.
		/// </summary>
		public JsonData this[string key]
		{
			get
			{
				this.EnsureObject();
				JsonData value;
				if (!this.map.TryGetValue(key, out value))
				{
					throw new KeyNotFoundException("JSON key not found: " + key);
				}
				return value;
			}
			set
			{
				this.EnsureObject();
				// A new key is appended to keys; setting an existing key replaces the value in
				// place, so the key keeps its first position in the written JSON.
				if (!this.map.ContainsKey(key))
				{
					this.keys.Add(key);
				}
				this.map[key] = value;
			}
		}

		/// <summary>
		/// The item at an index of an array, or the value of the index-th key of an object.
		/// </summary>
		public JsonData this[int index]
		{
			get
			{
				// On an object the index counts keys in insertion order: for {"a":1,"b":2},
				// this[1] is 2.
				if (this.type == JsonType.Object)
				{
					return this.map[this.keys[index]];
				}
				this.EnsureArray();
				return this.list[index];
			}
			set
			{
				if (this.type == JsonType.Object)
				{
					this.map[this.keys[index]] = value;
					return;
				}
				this.EnsureArray();
				// Setting never grows the array; items are appended only through Add, and an index
				// past the end throws ArgumentOutOfRangeException.
				this.list[index] = value;
			}
		}

		public bool ContainsKey(string key)
		{
			// Unlike the indexer, this never turns a fresh value into an object.
			if (this.type != JsonType.Object)
			{
				return false;
			}
			return this.map.ContainsKey(key);
		}

		// Sets key to the value as JSON (a list or an object is mapped to its JSON form).
		public void AddObject<T>(string key, T value)
		{
			this[key] = JsonData.From(value);
		}

		public int Add(object value)
		{
			this.EnsureArray();
			this.list.Add(JsonData.From(value));
			// Returns the new item's index, e.g. 0 for the first item added to a fresh value.
			return this.list.Count - 1;
		}

		public bool Remove(string key)
		{
			if (this.type != JsonType.Object || !this.map.Remove(key))
			{
				return false;
			}
			// keys must lose the key as well, or Count, the int indexer and WriteTo would still
			// see it.
			this.keys.Remove(key);
			return true;
		}

		public void Clear()
		{
			// Clearing keeps the type, so a cleared array still writes as [].
			if (this.type == JsonType.Array)
			{
				this.list.Clear();
			}
			else if (this.type == JsonType.Object)
			{
				this.map.Clear();
				this.keys.Clear();
			}
		}

		/// <summary>
		/// Walks the items of an array, or the values of an object in key order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			if (this.type == JsonType.Array)
			{
				return this.list.GetEnumerator();
			}
			if (this.type == JsonType.Object)
			{
				// The values are copied first, so the walk sees the object as it was at the start,
				// and setting keys meanwhile cannot break it.
				List<JsonData> values = new List<JsonData>();
				foreach (string key in this.keys)
				{
					values.Add(this.map[key]);
				}
				return values.GetEnumerator();
			}
			// Strings, numbers, booleans and fresh values walk nothing.
			return new List<JsonData>().GetEnumerator();
		}

		//--------------------------------------------------------------
		// Plain values
		//--------------------------------------------------------------
		/// <summary>
		/// The held value as a CLR object: bool, int, long, double, string, or null for a collection.
		/// </summary>
		internal object Value
		{
			get
			{
				switch (this.type)
				{
				case JsonType.Boolean: return this.boolValue;
				// Int gives a boxed int and Long a boxed long; JsonMapper picks importers by this
				// runtime type, so JsonExtension.Initialize registers DateTime importers for both.
				case JsonType.Int: return (int)this.longValue;
				case JsonType.Long: return this.longValue;
				case JsonType.Double: return this.doubleValue;
				case JsonType.String: return this.stringValue;
				}
				return null;
			}
		}

		internal long AsLong()
		{
			switch (this.type)
			{
			case JsonType.Int:
			case JsonType.Long:
				return this.longValue;
			case JsonType.Double:
				// A double is cut toward zero: 2.9 gives 2 and -2.9 gives -2.
				return (long)this.doubleValue;
			case JsonType.Boolean:
				return this.boolValue ? 1 : 0;
			case JsonType.String:
				// Text that long.Parse cannot read as a whole number throws.
				return long.Parse(this.stringValue, NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			throw new InvalidCastException("JsonData " + this.type + " is not a number");
		}

		internal double AsDouble()
		{
			switch (this.type)
			{
			case JsonType.Int:
			case JsonType.Long:
				return this.longValue;
			case JsonType.Double:
				return this.doubleValue;
			case JsonType.String:
				return double.Parse(this.stringValue, NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			throw new InvalidCastException("JsonData " + this.type + " is not a number");
		}

		internal bool AsBool()
		{
			switch (this.type)
			{
			case JsonType.Boolean:
				return this.boolValue;
			case JsonType.Int:
			case JsonType.Long:
				return this.longValue != 0;
			// A string must read true or false, in any letter case; a double is not accepted.
			case JsonType.String:
				return bool.Parse(this.stringValue);
			}
			throw new InvalidCastException("JsonData " + this.type + " is not a boolean");
		}

		internal string AsString()
		{
			switch (this.type)
			{
			case JsonType.String:
				return this.stringValue;
			case JsonType.Int:
			case JsonType.Long:
				return this.longValue.ToString(CultureInfo.InvariantCulture);
			case JsonType.Double:
				// The round-trip format "R" gives text that parses back to the same double, e.g.
				// 0.1 as "0.1".
				return this.doubleValue.ToString("R", CultureInfo.InvariantCulture);
			case JsonType.Boolean:
				return this.boolValue ? "true" : "false";
			case JsonType.None:
				return null;
			}
			// Arrays and objects come back as their JSON text.
			return this.ToJson();
		}

		public static implicit operator JsonData(bool value) { return new JsonData(value); }
		public static implicit operator JsonData(int value) { return new JsonData(value); }
		public static implicit operator JsonData(long value) { return new JsonData(value); }
		public static implicit operator JsonData(double value) { return new JsonData(value); }
		public static implicit operator JsonData(string value) { return new JsonData(value); }

		public static explicit operator bool(JsonData data) { return data.AsBool(); }
		/// <summary>
		/// Reads through AsLong, so numeric strings are parsed and doubles cut toward zero before
		/// the cast.
		/// </summary>
		public static explicit operator int(JsonData data) { return (int)data.AsLong(); }
		public static explicit operator long(JsonData data) { return data.AsLong(); }
		public static explicit operator float(JsonData data) { return (float)data.AsDouble(); }
		public static explicit operator double(JsonData data) { return data.AsDouble(); }
		/// <summary>
		/// Only this conversion accepts a null JsonData, giving null.
		/// </summary>
		public static explicit operator string(JsonData data) { return data == null ? null : data.AsString(); }

		//--------------------------------------------------------------
		// Text
		//--------------------------------------------------------------
		public string ToJson()
		{
			global::LitJson.JsonWriter writer = new global::LitJson.JsonWriter();
			// Turning off validation lets a lone string, number or boolean be written at the top,
			// outside any array or object.
			writer.Validate = false;
			this.WriteTo(writer);
			return writer.ToString();
		}

		internal void WriteTo(global::LitJson.JsonWriter writer)
		{
			switch (this.type)
			{
			// A fresh value writes as {}, like an empty object, so an unused packet still forms a
			// JSON object.
			case JsonType.None:
			case JsonType.Object:
				writer.WriteObjectStart();
				if (this.keys != null)
				{
					foreach (string key in this.keys)
					{
						writer.WritePropertyName(key);
						JsonData.Write(writer, this.map[key]);
					}
				}
				writer.WriteObjectEnd();
				break;
			case JsonType.Array:
				writer.WriteArrayStart();
				foreach (JsonData item in this.list)
				{
					JsonData.Write(writer, item);
				}
				writer.WriteArrayEnd();
				break;
			case JsonType.String:
				writer.Write(this.stringValue);
				break;
			case JsonType.Int:
				writer.Write((int)this.longValue);
				break;
			case JsonType.Long:
				writer.Write(this.longValue);
				break;
			case JsonType.Double:
				writer.Write(this.doubleValue);
				break;
			case JsonType.Boolean:
				writer.Write(this.boolValue);
				break;
			}
		}

		internal static void Write(global::LitJson.JsonWriter writer, JsonData data)
		{
			if (data == null)
			{
				// LitJson's writer writes a null string as the literal null.
				writer.Write((string)null);
			}
			else
			{
				data.WriteTo(writer);
			}
		}

		/// <summary>
		/// A string as its text, any other value as its JSON.
		/// </summary>
		public override string ToString()
		{
			if (this.type == JsonType.String)
			{
				return this.stringValue;
			}
			if (this.type == JsonType.Object || this.type == JsonType.Array)
			{
				return this.ToJson();
			}
			// A fresh value gives an empty string here, not {}.
			return this.AsString() ?? string.Empty;
		}

		//--------------------------------------------------------------
		public bool Equals(JsonData other)
		{
			if (other == null)
			{
				return false;
			}
			if (object.ReferenceEquals(this, other))
			{
				return true;
			}
			// Int and Long compare by number, so Int 5 equals Long 5; an Int never equals a
			// Double, even 5 against 5.0.
			bool thisNumber = this.type == JsonType.Int || this.type == JsonType.Long;
			bool otherNumber = other.type == JsonType.Int || other.type == JsonType.Long;
			if (thisNumber && otherNumber)
			{
				return this.longValue == other.longValue;
			}
			if (this.type != other.type)
			{
				return false;
			}
			switch (this.type)
			{
			case JsonType.None: return true;
			case JsonType.Boolean: return this.boolValue == other.boolValue;
			case JsonType.Double: return this.doubleValue == other.doubleValue;
			case JsonType.String: return this.stringValue == other.stringValue;
			}
			// Arrays and objects compare by JSON text, so key order counts: {"a":1,"b":2} differs
			// from {"b":2,"a":1}.
			return this.ToJson() == other.ToJson();
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as JsonData);
		}

		public override int GetHashCode()
		{
			switch (this.type)
			{
			// Int and Long hash the same long, in step with Equals treating them as one.
			case JsonType.Int:
			case JsonType.Long:
				return this.longValue.GetHashCode();
			case JsonType.Boolean: return this.boolValue.GetHashCode();
			case JsonType.Double: return this.doubleValue.GetHashCode();
			case JsonType.String: return this.stringValue == null ? 0 : this.stringValue.GetHashCode();
			}
			return base.GetHashCode();
		}
	}
}
