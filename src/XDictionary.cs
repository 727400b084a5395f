using System.Collections.Generic;

// The dictionary DataTable fills from a table's rows, key -> row.
public class XDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
