/*
 * Deserialization target for the grade table: each Data element under Grades becomes one
 * MatchResultGradeData row in items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.MatchRound
{
	// <MatchResultGradeTable><Grades><Data .../>...</Grades></MatchResultGradeTable>
	[XmlRoot("MatchResultGradeTable")]
	public class MatchResultGradeContainer
	{
		[XmlList]
		[XmlArray("Grades"), XmlArrayItem("Data", typeof(MatchResultGradeData))]
		public List<MatchResultGradeData> items = new List<MatchResultGradeData>();
	}
}
