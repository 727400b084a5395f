using System;
using System.Collections.Generic;

/// <summary>
/// Cached facts about an enum type: its values (each once, in value order), their names, and parsing by
/// name. One instance per enum type (Instance).
/// </summary>
public class EnumUtil<T> where T : struct, Enum
{
	private static EnumUtil<T> _instance;

	public static EnumUtil<T> Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EnumUtil<T>();
			}
			return _instance;
		}
	}

	private readonly T[] values;

	private readonly Dictionary<T, string> names = new Dictionary<T, string>();

	private readonly Dictionary<string, T> byName = new Dictionary<string, T>(StringComparer.Ordinal);

	private readonly int validCount;

	private EnumUtil()
	{
		// One entry a value: a value named twice (an alias) keeps its first declared name.
		List<T> distinct = new List<T>();
		foreach (System.Reflection.FieldInfo field in typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
		{
			T value = (T)field.GetValue(null);
			if (!names.ContainsKey(value))
			{
				names[value] = field.Name;
				distinct.Add(value);
			}
			byName[field.Name] = value;
		}
		values = distinct.ToArray();
		Array.Sort(values, (a, b) => Convert.ToInt64(a).CompareTo(Convert.ToInt64(b)));

		int markers = 0;
		for (int i = 0; i < values.Length; ++i)
		{
			string name = names[values[i]];
			if (IsInvalidName(name) || (i == values.Length - 1 && IsEndName(name)))
			{
				++markers;
			}
		}
		validCount = values.Length - markers;
	}

	// The end marker an enum may close with (MAX = the number of the values before it).
	private static bool IsEndName(string name)
	{
		return string.Equals(name, "MAX", StringComparison.Ordinal);
	}

	// The marker value an enum keeps for "none" (Invalid = 0 or -1).
	private static bool IsInvalidName(string name)
	{
		return string.Equals(name, "Invalid", StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Every value, sorted by value, the Invalid marker included.
	/// </summary>
	public T[] EnumValues
	{
		get { return values; }
	}

	/// <summary>
	/// The number of values, the Invalid marker included.
	/// </summary>
	public int EnumCount
	{
		get { return values.Length; }
	}

	/// <summary>
	/// For an enum that contains an Invalid marker: the number of its other values (the marker
	/// comes first, so they are EnumValues[1..]), an end marker MAX not counted.
	/// </summary>
	public int EnumCountContainsInvalidValue
	{
		get { return validCount; }
	}

	public string GetEnumString(T value)
	{
		string name;
		if (names.TryGetValue(value, out name))
		{
			return name;
		}
		return value.ToString();
	}

	public bool IsDefined(string name)
	{
		return name != null && byName.ContainsKey(name);
	}

	public bool IsDefined(T value)
	{
		return names.ContainsKey(value);
	}

	/// <summary>
	/// The value of that name; throws ArgumentException for a name the enum lacks.
	/// </summary>
	public T Parse(string name)
	{
		T value;
		if (name != null && byName.TryGetValue(name, out value))
		{
			return value;
		}
		return (T)Enum.Parse(typeof(T), name);
	}

	public bool TryParse(string name, out T value)
	{
		if (name != null && byName.TryGetValue(name, out value))
		{
			return true;
		}
		value = default(T);
		return false;
	}
}
