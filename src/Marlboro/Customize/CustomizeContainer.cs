/*
 * The XML root of the costumes offered when a boxer is made, read into CharacterCustomizeTable.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Customize
{
	// <CharacterCustomizeTable><Items><Data .../>...</Items></CharacterCustomizeTable>
	[XmlRoot("CharacterCustomizeTable")]
	public class CustomizeContainer
	{
		/// <summary>
		/// One row per Data element under Items; GetItem filters these by kind.
		/// </summary>
		[XmlList]
		[XmlArray("Items"), XmlArrayItem("Data", typeof(CustomizeItemData))]
		public List<CustomizeItemData> items = new List<CustomizeItemData>();
	}
}
