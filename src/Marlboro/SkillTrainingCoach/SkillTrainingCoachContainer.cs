/*
 * Holds the skill training coach's level rows, which XmlSerializer reads from the Levels element
 * of the table file.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.SkillTrainingCoach
{
	// <SkillTrainingCoachTable><Levels><Data .../>...</Levels></SkillTrainingCoachTable>
	[XmlRoot("SkillTrainingCoachTable")]
	public class SkillTrainingCoachContainer
	{
		[XmlList]
		[XmlArray("Levels"), XmlArrayItem("Data", typeof(SkillTrainingCoachItemData))]
		public List<SkillTrainingCoachItemData> items = new List<SkillTrainingCoachItemData>();
	}
}
