/*
 * A sorted map from each key to a list of values, so a key can hold several values and keys are
 * enumerated in comparer order. Add creates the list on first use. Removing single values leaves
 * the key in place even when its list becomes empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MultiSortedDictionary<Key, Value> 
{
    private SortedDictionary<Key, List<Value>> _dic;

    public MultiSortedDictionary()
    {
        _dic = new SortedDictionary<Key, List<Value>>();
    }

    public MultiSortedDictionary(IComparer<Key> comparer)
    {
        _dic = new SortedDictionary<Key, List<Value>>(comparer);
    }

    public void Add(Key key, Value value)
    {
        List<Value> valueList = null;
        if (_dic.TryGetValue(key, out valueList))
        {
            valueList.Add(value);
        }
        else
        {
            valueList = new List<Value>();
            valueList.Add(value);
            _dic.Add(key, valueList);
        }
    }

    /// <summary>
    /// Removes the key together with all its values.
    /// </summary>
    public bool Remove(Key key)
    {
        return _dic.Remove(key);
    }

    public void Clear()
    {
        _dic.Clear();
    }

    /// <summary>
    /// Removes only the first equal value; the key stays with a possibly empty list, so ContainsKey
    /// and Count still include it.
    /// </summary>
    public bool Remove(Key key, Value value)
    {
        List<Value> valueList = null;
        _dic.TryGetValue(key, out valueList);

        if (valueList != null)
        {
            return valueList.Remove(value);
        }
        return false;
    }

    public bool ContainsKey(Key key)
    {
        return _dic.ContainsKey(key);
    }

    /// <summary>
    /// Matching calls Equals on each stored value.
    /// </summary>
    public bool ContainsValue(Key key, Value value)
    {
        List<Value> valueList = null;
        _dic.TryGetValue(key, out valueList);
        if (valueList != null && valueList.Count > 0)
        {
            return valueList.Any(s => s.Equals(value));
        }

        return false;
    }

    /// <summary>
    /// Reading a missing key inserts an empty list for it, so a lookup alone increases Count; use
    /// ContainsKey to test without adding.
    /// </summary>
    public List<Value> this[Key key]
    {
        get
        {
            List<Value> list = null;
            if (!_dic.TryGetValue(key, out list))
            {
                list = new List<Value>();
                _dic.Add(key, list);
            }

            return list;
        }
    }

    public IEnumerable<Key> keys
    {
        get { return _dic.Keys; }
    }

    /// <summary>
    /// Counts keys, not the values in their lists.
    /// </summary>
    public int Count
    {
        get
        {
            if (_dic != null)
            {
                return _dic.Count;
            }

            return 0;
        }
    }
}
