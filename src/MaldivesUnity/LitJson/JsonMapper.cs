/*
 * Maps between JSON text, JsonData trees and typed objects. Reading, ToObject(string) lets
 * LitJson's JsonReader tokenize the text and ReadData build a tree, then Convert walks the tree
 * against the target type, trying an importer, an enum, a primitive, an implicit operator, an
 * array, a dictionary, a collection and finally member-by-member filling, in that order. Writing,
 * ToJson has WriteValue walk the object straight into LitJson's JsonWriter. Both directions share
 * the per-type member tables that GetMembers builds once, and the importer table, both behind one
 * lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace MaldivesUnity.LitJson
{
	/// <summary>
	/// Turns JSON text into JsonData or typed objects and objects into JSON text. The text itself is read
	/// and written by the LitJson package (JsonReader, JsonWriter); the mapping is done here because the
	/// package's own mapper knows neither JsonData of this namespace nor [JsonAttrib(Name = ...)].
	/// A member's JSON key is its JsonAttrib name, else its own name; on reading, a key that matches no
	/// member exactly is matched without regard to case, and keys that match nothing are skipped.
	/// Read: public fields, properties with a setter of any visibility, and any member with JsonAttrib.
	/// Written: public fields and readable public properties, and any member with JsonAttrib.
	/// A type with an implicit conversion from or to a JSON value (a number, a string, a bool) is read
	/// and written through it.
	/// </summary>
	public static class JsonMapper
	{
		/// <summary>
		/// Depth starts at 0, so a value at depth 65 throws; on writing this also stops an object
		/// that refers to itself from recursing without end.
		/// </summary>
		private const int MaxDepth = 64;

		private class MemberTable
		{
			/// <summary>
			/// read maps a key to the member set from it, case-sensitive; readIgnoreCase holds the
			/// same keys for the fallback; write keeps the written members in output order.
			/// </summary>
			public Dictionary<string, MemberInfo> read = new Dictionary<string, MemberInfo>();
			public Dictionary<string, MemberInfo> readIgnoreCase = new Dictionary<string, MemberInfo>(StringComparer.OrdinalIgnoreCase);
			public List<KeyValuePair<string, MemberInfo>> write = new List<KeyValuePair<string, MemberInfo>>();
		}

		private static readonly Dictionary<Type, MemberTable> memberTables = new Dictionary<Type, MemberTable>();
		private static readonly Dictionary<Type, Dictionary<Type, Func<object, object>>> importers = new Dictionary<Type, Dictionary<Type, Func<object, object>>>();
		private static readonly object sync = new object();

		//--------------------------------------------------------------
		// Reading
		//--------------------------------------------------------------
		public static JsonData ToObject(string json)
		{
			// json must not be null, since Trim is called on it first.
			string text = json.Trim();
			// The package reads an object or an array at the top; a lone value is read as the one
			// item of an array.
			bool lone = !text.StartsWith("{") && !text.StartsWith("[");
			// Example: "42" becomes "[42]", reads as a one-item array, and data[0] is Int 42.
			// Blank text becomes "[]", whose data[0] throws ArgumentOutOfRangeException.
			global::LitJson.JsonReader reader = new global::LitJson.JsonReader(lone ? "[" + text + "]" : text);
			if (!reader.Read())
			{
				return null;
			}
			// ReadData dispatches on the current token, so Read must already have placed the
			// reader on the first one.
			JsonData data = JsonMapper.ReadData(reader, 0);
			return lone ? data[0] : data;
		}

		public static T ToObject<T>(string json)
		{
			return (T)JsonMapper.ToObject(json, typeof(T));
		}

		public static object ToObject(string json, Type type)
		{
			return JsonMapper.Convert(JsonMapper.ToObject(json), type, 0);
		}

		/// <summary>
		/// A JsonData node read as a typed value, without going through text.
		/// </summary>
		internal static T ToObject<T>(JsonData node)
		{
			return (T)JsonMapper.Convert(node, typeof(T), 0);
		}

		private static JsonData ReadData(global::LitJson.JsonReader reader, int depth)
		{
			if (depth > MaxDepth)
			{
				throw new FormatException("JSON nested too deep");
			}
			switch (reader.Token)
			{
			case global::LitJson.JsonToken.ObjectStart:
				{
					JsonData obj = new JsonData();
					obj.SetJsonType(JsonType.Object);
					// Each nested ReadData ends on its own closing token, so the next Read reaches
					// the following name or this object's end. A repeated key keeps its first
					// position and takes the later value.
					while (reader.Read() && reader.Token == global::LitJson.JsonToken.PropertyName)
					{
						string key = (string)reader.Value;
						reader.Read();
						obj[key] = JsonMapper.ReadData(reader, depth + 1);
					}
					return obj;
				}
			case global::LitJson.JsonToken.ArrayStart:
				{
					JsonData array = new JsonData();
					array.SetJsonType(JsonType.Array);
					while (reader.Read() && reader.Token != global::LitJson.JsonToken.ArrayEnd)
					{
						// A JSON null item stays a null child, since Add passes null through From.
						array.Add(JsonMapper.ReadData(reader, depth + 1));
					}
					return array;
				}
			// LitJson's reader gives an Int token's value as int, which this cast needs; Long and
			// Double go through Convert to fix the CLR type.
			case global::LitJson.JsonToken.Int: return new JsonData((int)reader.Value);
			case global::LitJson.JsonToken.Long: return new JsonData(System.Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture));
			case global::LitJson.JsonToken.Double: return new JsonData(System.Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
			case global::LitJson.JsonToken.String: return new JsonData((string)reader.Value);
			case global::LitJson.JsonToken.Boolean: return new JsonData((bool)reader.Value);
			// A JSON null is a C# null, so a key can exist with a null value;
			// JsonExtension.GetObject tests both cases.
			case global::LitJson.JsonToken.Null: return null;
			}
			throw new FormatException("Unexpected JSON token " + reader.Token);
		}

		//--------------------------------------------------------------
		/// <summary>
		/// Adds a conversion from a value read from JSON (int, long, double, string, bool) to a type.
		/// </summary>
		internal static void RegisterImporter<TJson, TValue>(Func<TJson, TValue> importer)
		{
			lock (JsonMapper.sync)
			{
				Dictionary<Type, Func<object, object>> table;
				if (!JsonMapper.importers.TryGetValue(typeof(TJson), out table))
				{
					table = new Dictionary<Type, Func<object, object>>();
					JsonMapper.importers[typeof(TJson)] = table;
				}
				// A later registration for the same pair of types replaces the earlier one.
				table[typeof(TValue)] = (object input) => importer((TJson)input);
			}
		}

		private static Func<object, object> FindImporter(Type from, Type to)
		{
			lock (JsonMapper.sync)
			{
				Dictionary<Type, Func<object, object>> table;
				Func<object, object> importer;
				if (from != null && JsonMapper.importers.TryGetValue(from, out table) && table.TryGetValue(to, out importer))
				{
					return importer;
				}
			}
			return null;
		}

		private static object Convert(JsonData node, Type type, int depth)
		{
			if (depth > MaxDepth)
			{
				throw new FormatException("JSON nested too deep");
			}
			if (type == typeof(JsonData))
			{
				// A JsonData target gets the node itself, so changes through the result reach the
				// tree.
				return node;
			}
			Type underlying = Nullable.GetUnderlyingType(type);
			if (node == null)
			{
				// A null node (JSON null) gives a non-nullable value type its default, e.g. 0 for
				// int, and gives reference types and Nullable<T> null.
				return (type.IsValueType && underlying == null) ? Activator.CreateInstance(type) : null;
			}
			if (underlying != null)
			{
				type = underlying;
			}
			JsonType kind = node.GetJsonType();
			object plain = node.Value;

			if (type == typeof(object))
			{
				return plain ?? node;
			}

			// Importers run before every built-in case and match the exact CLR type of the plain
			// value, so one registered for long never sees a value read as Int.
			Func<object, object> importer = JsonMapper.FindImporter(plain == null ? null : plain.GetType(), type);
			if (importer != null)
			{
				return importer(plain);
			}

			if (type.IsEnum)
			{
				if (kind == JsonType.String)
				{
					// Names match in any letter case; a number goes through Enum.ToObject, which
					// also takes numbers that name no member.
					return Enum.Parse(type, node.AsString(), true);
				}
				return Enum.ToObject(type, node.AsLong());
			}
			if (type == typeof(string)) return node.AsString();
			if (type == typeof(bool)) return node.AsBool();
			// Numeric targets read through AsLong or AsDouble, so the string "12" also reads as
			// 12, and 2.9 read as int gives 2.
			if (type == typeof(int)) return (int)node.AsLong();
			if (type == typeof(long)) return node.AsLong();
			if (type == typeof(short)) return (short)node.AsLong();
			if (type == typeof(byte)) return (byte)node.AsLong();
			if (type == typeof(sbyte)) return (sbyte)node.AsLong();
			if (type == typeof(ushort)) return (ushort)node.AsLong();
			if (type == typeof(uint)) return (uint)node.AsLong();
			if (type == typeof(ulong)) return (ulong)node.AsLong();
			if (type == typeof(float)) return (float)node.AsDouble();
			if (type == typeof(double)) return node.AsDouble();
			if (type == typeof(decimal)) return (decimal)node.AsDouble();
			// Parsed only from a string, with RoundtripKind so the "o" text WriteValue writes
			// reads back with its kind; a numeric DateTime needs an importer such as those
			// JsonExtension.Initialize registers.
			if (type == typeof(DateTime) && kind == JsonType.String)
			{
				return DateTime.Parse(node.AsString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}

			if (plain != null)
			{
				MethodInfo implicitFrom = JsonMapper.FindImplicit(type, plain.GetType(), type);
				// Without an operator for the exact type, a whole number tries operators from
				// long, float, then double, converted to that parameter type: JSON 5 for a type
				// with only an operator from long is passed as 5L.
				if (implicitFrom == null && (kind == JsonType.Int || kind == JsonType.Long))
				{
					implicitFrom = JsonMapper.FindImplicit(type, typeof(long), type) ?? JsonMapper.FindImplicit(type, typeof(float), type) ?? JsonMapper.FindImplicit(type, typeof(double), type);
					if (implicitFrom != null)
					{
						plain = System.Convert.ChangeType(plain, implicitFrom.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
					}
				}
				else if (implicitFrom == null && kind == JsonType.Double)
				{
					implicitFrom = JsonMapper.FindImplicit(type, typeof(float), type);
					if (implicitFrom != null)
					{
						plain = (float)(double)plain;
					}
				}
				if (implicitFrom != null)
				{
					return implicitFrom.Invoke(null, new object[] { plain });
				}
				// A plain value with no conversion stops here, so a string or number never fills
				// an array, a collection or a class.
				throw new InvalidCastException("Can't read JSON " + kind + " as " + type.FullName);
			}

			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				// Count and the int indexer also work on an object node, so a JSON object read as
				// an array yields its values in key order.
				Array array = Array.CreateInstance(elementType, node.Count);
				for (int i = 0; i < node.Count; i++)
				{
					array.SetValue(JsonMapper.Convert(node[i], elementType, depth + 1), i);
				}
				return array;
			}

			Type[] dictionaryArgs = JsonMapper.GenericArgumentsOf(type, typeof(IDictionary<,>));
			if (dictionaryArgs != null && kind == JsonType.Object)
			{
				// An interface target gets a Dictionary<,>; each key text goes through Convert, so
				// "7" for an int key becomes 7.
				IDictionary dictionary = (IDictionary)JsonMapper.Create(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(dictionaryArgs) : type);
				foreach (string key in node.Keys)
				{
					object dictionaryKey = JsonMapper.Convert(new JsonData(key), dictionaryArgs[0], depth + 1);
					dictionary[dictionaryKey] = JsonMapper.Convert(node[key], dictionaryArgs[1], depth + 1);
				}
				return dictionary;
			}

			Type[] listArgs = JsonMapper.GenericArgumentsOf(type, typeof(ICollection<>)) ?? JsonMapper.GenericArgumentsOf(type, typeof(IEnumerable<>));
			if (listArgs != null && kind == JsonType.Array)
			{
				// ICollection<> is tried before IEnumerable<>; an interface or abstract target
				// becomes a List<>, filled through the public Add taking exactly the element type.
				Type listType = (type.IsInterface || type.IsAbstract) ? typeof(List<>).MakeGenericType(listArgs) : type;
				object collection = JsonMapper.Create(listType);
				MethodInfo add = listType.GetMethod("Add", new Type[] { listArgs[0] });
				for (int i = 0; i < node.Count; i++)
				{
					add.Invoke(collection, new object[] { JsonMapper.Convert(node[i], listArgs[0], depth + 1) });
				}
				return collection;
			}

			if (kind != JsonType.Object)
			{
				// Only an object node can fill a class or struct; an array reaching here throws.
				throw new InvalidCastException("Can't read JSON " + kind + " as " + type.FullName);
			}

			// Create accepts a non-public parameterless constructor; a type without one makes
			// Activator throw MissingMethodException.
			object instance = JsonMapper.Create(type);
			MemberTable members = JsonMapper.GetMembers(type);
			foreach (string key in node.Keys)
			{
				MemberInfo member;
				// The exact key is tried before the case-blind table, so "Amount" fills a member
				// keyed "amount" only when none is keyed "Amount".
				if (!members.read.TryGetValue(key, out member) && !members.readIgnoreCase.TryGetValue(key, out member))
				{
					continue;
				}
				FieldInfo field = member as FieldInfo;
				if (field != null)
				{
					field.SetValue(instance, JsonMapper.Convert(node[key], field.FieldType, depth + 1));
				}
				else
				{
					PropertyInfo property = (PropertyInfo)member;
					property.GetSetMethod(true).Invoke(instance, new object[] { JsonMapper.Convert(node[key], property.PropertyType, depth + 1) });
				}
			}
			return instance;
		}

		private static object Create(Type type)
		{
			return Activator.CreateInstance(type, true);
		}

		private static Type[] GenericArgumentsOf(Type type, Type genericInterface)
		{
			// The type itself is checked first because a declared interface such as
			// ICollection<int> does not list itself among its interfaces; otherwise the first
			// match decides.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == genericInterface)
			{
				return type.GetGenericArguments();
			}
			foreach (Type face in type.GetInterfaces())
			{
				if (face.IsGenericType && face.GetGenericTypeDefinition() == genericInterface)
				{
					return face.GetGenericArguments();
				}
			}
			return null;
		}

		private static MethodInfo FindImplicit(Type owner, Type from, Type to)
		{
			// Only operators declared on owner are seen, since static members of base classes need
			// FlattenHierarchy; parameter and return types must match exactly.
			foreach (MethodInfo method in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (method.Name != "op_Implicit" || method.ReturnType != to)
				{
					continue;
				}
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 1 && parameters[0].ParameterType == from)
				{
					return method;
				}
			}
			return null;
		}

		private static MemberTable GetMembers(Type type)
		{
			lock (JsonMapper.sync)
			{
				MemberTable table;
				// Tables are built once per type and kept for the life of the process; building
				// under the lock keeps two threads from racing on one type.
				if (JsonMapper.memberTables.TryGetValue(type, out table))
				{
					return table;
				}
				table = new MemberTable();
				HashSet<string> seen = new HashSet<string>();
				// The walk goes from the type toward its bases with DeclaredOnly, which is how
				// private base members are seen; derived members come first and so claim a key
				// before a base member.
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					foreach (FieldInfo field in t.GetFields(flags))
					{
						JsonAttribAttribute attrib = (JsonAttribAttribute)Attribute.GetCustomAttribute(field, typeof(JsonAttribAttribute));
						if (!field.IsPublic && attrib == null)
						{
							continue;
						}
						string key = (attrib != null && !string.IsNullOrEmpty(attrib.Name)) ? attrib.Name : field.Name;
						// seen is keyed by name, so a base field hidden by a derived one of the
						// same name is skipped.
						if (!seen.Add("F:" + field.Name))
						{
							continue;
						}
						JsonMapper.AddMember(table, key, field, !field.IsInitOnly && !field.IsLiteral, true);
					}
					foreach (PropertyInfo property in t.GetProperties(flags))
					{
						if (property.GetIndexParameters().Length > 0)
						{
							continue;
						}
						JsonAttribAttribute attrib = (JsonAttribAttribute)Attribute.GetCustomAttribute(property, typeof(JsonAttribAttribute));
						MethodInfo getter = property.GetGetMethod(true);
						MethodInfo setter = property.GetSetMethod(true);
						bool publicGetter = property.GetGetMethod() != null;
						if (!publicGetter && property.GetSetMethod() == null && attrib == null)
						{
							continue;
						}
						if (!seen.Add("P:" + property.Name))
						{
							continue;
						}
						string key = (attrib != null && !string.IsNullOrEmpty(attrib.Name)) ? attrib.Name : property.Name;
						// Set from JSON when it has any setter; written when its getter is public
						// or it carries JsonAttrib.
						JsonMapper.AddMember(table, key, property, setter != null, getter != null && (publicGetter || attrib != null));
					}
				}
				JsonMapper.memberTables[type] = table;
				return table;
			}
		}

		private static void AddMember(MemberTable table, string key, MemberInfo member, bool readable, bool writable)
		{
			// The first member to claim a key keeps it; readIgnoreCase also keeps the first of
			// keys differing only in case, e.g. "Name" over "NAME".
			if (readable && !table.read.ContainsKey(key))
			{
				table.read[key] = member;
				if (!table.readIgnoreCase.ContainsKey(key))
				{
					table.readIgnoreCase[key] = member;
				}
			}
			if (writable)
			{
				foreach (KeyValuePair<string, MemberInfo> pair in table.write)
				{
					if (pair.Key == key)
					{
						return;
					}
				}
				table.write.Add(new KeyValuePair<string, MemberInfo>(key, member));
			}
		}

		//--------------------------------------------------------------
		// Writing
		//--------------------------------------------------------------
		public static string ToJson(object obj)
		{
			global::LitJson.JsonWriter writer = new global::LitJson.JsonWriter();
			writer.Validate = false;
			JsonMapper.WriteValue(writer, obj, 0);
			return writer.ToString();
		}

		private static void WriteValue(global::LitJson.JsonWriter writer, object obj, int depth)
		{
			if (depth > MaxDepth)
			{
				throw new FormatException("Object nested too deep to write as JSON: " + obj.GetType().FullName);
			}
			if (obj == null)
			{
				writer.Write((string)null);
				return;
			}
			if (obj is JsonData)
			{
				((JsonData)obj).WriteTo(writer);
				return;
			}
			if (obj is string) { writer.Write((string)obj); return; }
			if (obj is bool) { writer.Write((bool)obj); return; }
			// Checks run in this order, so an enum writes as its number, e.g. 3, while Convert
			// reads a number or a name back.
			if (obj is Enum) { writer.Write(System.Convert.ToInt64(obj, CultureInfo.InvariantCulture)); return; }
			if (obj is int || obj is short || obj is byte || obj is sbyte || obj is ushort) { writer.Write(System.Convert.ToInt32(obj, CultureInfo.InvariantCulture)); return; }
			if (obj is long || obj is uint) { writer.Write(System.Convert.ToInt64(obj, CultureInfo.InvariantCulture)); return; }
			if (obj is ulong) { writer.Write((ulong)obj); return; }
			// A float is widened to double first, so 0.1f writes as the double closest to it, not
			// as 0.1.
			if (obj is float) { writer.Write((double)(float)obj); return; }
			if (obj is double) { writer.Write((double)obj); return; }
			if (obj is decimal) { writer.Write((decimal)obj); return; }
			if (obj is char) { writer.Write(obj.ToString()); return; }
			if (obj is DateTime) { writer.Write(((DateTime)obj).ToString("o", CultureInfo.InvariantCulture)); return; }

			Type type = obj.GetType();
			// The first implicit operator found in this order decides the JSON form, and its
			// result goes through WriteValue again.
			foreach (Type to in new Type[] { typeof(int), typeof(long), typeof(float), typeof(double), typeof(bool), typeof(string) })
			{
				MethodInfo implicitTo = JsonMapper.FindImplicit(type, type, to);
				if (implicitTo != null)
				{
					JsonMapper.WriteValue(writer, implicitTo.Invoke(null, new object[] { obj }), depth + 1);
					return;
				}
			}

			// IDictionary comes before IEnumerable because every dictionary is enumerable; keys
			// are written as invariant text, e.g. 7 as "7".
			if (obj is IDictionary)
			{
				writer.WriteObjectStart();
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					writer.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					JsonMapper.WriteValue(writer, entry.Value, depth + 1);
				}
				writer.WriteObjectEnd();
				return;
			}
			if (obj is IEnumerable)
			{
				writer.WriteArrayStart();
				foreach (object item in (IEnumerable)obj)
				{
					JsonMapper.WriteValue(writer, item, depth + 1);
				}
				writer.WriteArrayEnd();
				return;
			}

			writer.WriteObjectStart();
			// Members come from the cached table in its write order; a non-public getter is called
			// when JsonAttrib admitted the member.
			foreach (KeyValuePair<string, MemberInfo> pair in JsonMapper.GetMembers(type).write)
			{
				FieldInfo field = pair.Value as FieldInfo;
				object value = (field != null) ? field.GetValue(obj) : ((PropertyInfo)pair.Value).GetGetMethod(true).Invoke(obj, null);
				writer.WritePropertyName(pair.Key);
				JsonMapper.WriteValue(writer, value, depth + 1);
			}
			writer.WriteObjectEnd();
		}
	}
}
