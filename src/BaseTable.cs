// The table base seen from the files that do not import Marlboro.Xml: the same class, so
// BaseTable<K, V, C, T>.Instance and .Items are the table's own wherever they are named.
public abstract class BaseTable<K, V, C, T> : Marlboro.Xml.BaseTable<K, V, C, T>
	where T : Marlboro.Xml.BaseTable<K, V, C, T>, new()
	where C : class
{
}
