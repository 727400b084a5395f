// The table base seen from the files that do not import Marlboro.Xml. The tables derive from it, so a table is a
// BaseTable by either name (a cast to either works) and BaseTable<K, V, C, T>.Instance and .Items are its own.
public abstract class BaseTable<K, V, C, T> : Marlboro.Xml.BaseTable<K, V, C, T>
	where T : Marlboro.Xml.BaseTable<K, V, C, T>, new()
	where C : class
{
}
