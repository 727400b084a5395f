/*
 * Root of the pattern file; row order becomes each pattern's step order once AiPatternTable groups
 * rows by id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.AI.Pattern
{
	// <AiPatternTable><Patterns><Data .../>...</Patterns></AiPatternTable>
	[XmlRoot("AiPatternTable")]
	public class AiPatternContainer
	{
		[XmlList]
		[XmlArray("Patterns"), XmlArrayItem("Data", typeof(AiPatternData))]
		public List<AiPatternData> items = new List<AiPatternData>();
	}
}
