/*
 * Root of the search cost file; MatchCostTable picks the row with the highest Score not above the
 * player's.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Advertisement
{
	// <MatchCostTable><MatchCosts><Data Score SearchCost/>...</MatchCosts></MatchCostTable>
	[XmlRoot("MatchCostTable")]
	public class MatchCostContainer
	{
		[XmlList]
		[XmlArray("MatchCosts"), XmlArrayItem("Data", typeof(MatchCostData))]
		public List<MatchCostData> items = new List<MatchCostData>();
	}
}
