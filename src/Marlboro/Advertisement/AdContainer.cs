/*
 * Root of the ad file, holding the placement rows that AdTable serves by id or by name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Advertisement
{
	// <AdTable><AdUnits><Data ID Name Group Param/>...</AdUnits></AdTable>
	[XmlRoot("AdTable")]
	public class AdContainer
	{
		[XmlList]
		[XmlArray("AdUnits"), XmlArrayItem("Data", typeof(AdUnitData))]
		public List<AdUnitData> items = new List<AdUnitData>();
	}
}
