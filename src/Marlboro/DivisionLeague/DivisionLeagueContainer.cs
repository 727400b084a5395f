/*
 * The XML root of the division league's reward rows, read into DivisionLeagueTable.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.DivisionLeague
{
	// <DivisionLeagueTable><Grades><Data .../>...</Grades></DivisionLeagueTable>
	[XmlRoot("DivisionLeagueTable")]
	public class DivisionLeagueContainer
	{
		/// <summary>
		/// Rows may come in any order; DivisionLeagueTable sorts them by RankMax when it reads
		/// them.
		/// </summary>
		[XmlList]
		[XmlArray("Grades"), XmlArrayItem("Data", typeof(DivisionLeagueGrade))]
		public List<DivisionLeagueGrade> items = new List<DivisionLeagueGrade>();
	}
}
