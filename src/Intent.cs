/*
 * Holds named values of any type, such as popup options keyed by strings. Typed reads and typed
 * changes succeed only when the stored runtime type matches exactly.
 */
using System.Collections.Generic;

public class Intent
{
	private Dictionary<string, object> _intentData = new Dictionary<string, object>();

	public bool Contains(string key)
	{
		if (_intentData == null)
		{
			return false;
		}
		return _intentData.ContainsKey(key);
	}

	/// <summary>
	/// Dictionary.Add throws when the key already exists; the indexer setter overwrites instead.
	/// </summary>
	public void AddIntentData<T>(string key, T value)
	{
		_intentData.Add(key, value);
	}

	public void AddIntentData(string key, object value)
	{
		_intentData.Add(key, value);
	}

	public object this[string key]
	{
		get
		{
			_intentData.TryGetValue(key, out object value);
			return value;
		}
		set
		{
			_intentData[key] = value;
		}
	}

	public void ChangeValue<T>(string key, T value)
	{
		if (_intentData.ContainsKey(key) && _intentData[key] != null && !(_intentData[key].GetType() != typeof(T)))
		{
			_intentData[key] = value;
		}
	}

	/// <summary>
	/// Returns default(T) for a missing key, a null value, or any value whose runtime type is not
	/// exactly T, so a stored derived type also yields default.
	/// </summary>
	public T GetValue<T>(string key)
	{
		object value = null;
		_intentData.TryGetValue(key, out value);
		if (value != null && value.GetType() == typeof(T))
		{
			return (T)value;
		}
		return default(T);
	}
}
