/*
 * Maps the SuperRichTable document onto a list of item rows, which SuperRichTable serves by id and
 * by category.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.SuperRich
{
	// <SuperRichTable><Items><Data .../>...</Items></SuperRichTable>
	[XmlRoot("SuperRichTable")]
	public class SuperRichContainer
	{
		[XmlList]
		[XmlArray("Items"), XmlArrayItem("Data", typeof(SuperRichData))]
		public List<SuperRichData> items = new List<SuperRichData>();
	}
}
