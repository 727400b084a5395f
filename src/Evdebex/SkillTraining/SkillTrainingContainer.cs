/*
 * Root of the skill coach's training table XML, read as SkillTrainingTable's container, with one
 * SkillTrainingItemData row per Data element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evdebex.SkillTraining
{
	// <SkillTrainingTable><Trainings><Data .../>...</Trainings></SkillTrainingTable>
	[XmlRoot("SkillTrainingTable")]
	public class SkillTrainingContainer
	{
		/// <summary>
		/// The list starts empty, so a table without rows yields no trainings rather than null.
		/// </summary>
		[XmlList]
		[XmlArray("Trainings"), XmlArrayItem("Data", typeof(SkillTrainingItemData))]
		public List<SkillTrainingItemData> items = new List<SkillTrainingItemData>();
	}
}
