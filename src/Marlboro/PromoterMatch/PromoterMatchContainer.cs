/*
 * Root object of the promoter match XML; its items list gets one PromoterMatchData for each Data
 * element under Matches.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.PromoterMatch
{
	// <PromoterMatchTable><Matches><Data .../>...</Matches></PromoterMatchTable>
	[XmlRoot("PromoterMatchTable")]
	public class PromoterMatchContainer
	{
		[XmlList]
		[XmlArray("Matches"), XmlArrayItem("Data", typeof(PromoterMatchData))]
		public List<PromoterMatchData> items = new List<PromoterMatchData>();
	}
}
