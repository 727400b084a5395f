namespace Marlboro.Xml
{
	// The short form BaseTable<K, C, T>.Instance: the table T's single instance, as BaseTable<K, V, C, T> serves it.
	public static class BaseTable<K, C, T>
		where T : class, IXmlTable
	{
		public static T Instance
		{
			get { return (T)TableRegistry.GetTable(typeof(T)); }
		}

		// The short form BaseTable<K, C, T>.Items[key]: the table itself, whose indexer serves the value of a
		// key as its Items do (a key it lacks throws).
		public static T Items
		{
			get { return Instance; }
		}
	}
}
