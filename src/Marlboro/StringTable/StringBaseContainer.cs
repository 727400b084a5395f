using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.StringTable
{
	// The strings of one language: a list of <Data ID=".." Text=".."/> under the root.
	public abstract class StringBaseContainer
	{
		[XmlList]
		[XmlElement("Data", typeof(StringData))]
		public List<StringData> items = new List<StringData>();

		[XmlIgnore]
		public abstract LangId Language { get; }

		// id -> text; a later row of the same id replaces an earlier one.
		public Dictionary<string, string> ToDictionary()
		{
			Dictionary<string, string> strings = new Dictionary<string, string>();
			foreach (StringData data in items)
			{
				if (string.IsNullOrEmpty(data.id))
				{
					continue;
				}
				strings[data.id] = data.text ?? string.Empty;
			}
			return strings;
		}
	}
}
