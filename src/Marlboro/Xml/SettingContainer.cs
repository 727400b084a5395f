using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Xml
{
	// A container of settings rows, one per key (the row's [XmlKey] member): <Settings><Data .../></Settings>.
	public class SettingContainer<TKey, TValue> where TValue : class
	{
		[XmlList]
		[XmlArray("Settings"), XmlArrayItem("Data")]
		public List<TValue> items = new List<TValue>();

		private Dictionary<TKey, TValue> table;

		public TValue Get(TKey key)
		{
			if (table == null)
			{
				table = new Dictionary<TKey, TValue>();
				foreach (TValue item in items)
				{
					table[(TKey)XmlUtil.GetKeyValue(item)] = item;
				}
			}
			TValue value;
			table.TryGetValue(key, out value);
			return value;
		}
	}
}
