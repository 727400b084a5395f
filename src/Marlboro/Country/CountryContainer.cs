/*
 * The XML root of the country table, holding its rows for CountryTable.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Country
{
	// <CountryTable><Countries><Data Code NameID Flag/>...</Countries></CountryTable>
	[XmlRoot("CountryTable")]
	public class CountryContainer
	{
		/// <summary>
		/// One row per Data element, keyed by country code.
		/// </summary>
		[XmlList]
		[XmlArray("Countries"), XmlArrayItem("Data", typeof(CountryData))]
		public List<CountryData> items = new List<CountryData>();
	}
}
