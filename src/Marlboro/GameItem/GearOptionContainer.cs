/*
 * Root of the gear option XML. It holds the option rows and, under OptionTypes, the name and
 * description strings for each option type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// <GearOptionTable><GearOptions><Data .../>...</GearOptions><OptionTypes><Data Type NameID DetailDescID ValueDescID/>...</OptionTypes></GearOptionTable>
	[XmlRoot("GearOptionTable")]
	public class GearOptionContainer
	{
		[XmlList]
		[XmlArray("GearOptions"), XmlArrayItem("Data", typeof(GearOption))]
		public List<GearOption> items = new List<GearOption>();

		/// <summary>
		/// These rows are indexed by GearOptionTable.OnLoad itself, by Type.
		/// </summary>
		[XmlArray("OptionTypes"), XmlArrayItem("Data", typeof(GearOptionTypeData))]
		public List<GearOptionTypeData> types = new List<GearOptionTypeData>();
	}
}
