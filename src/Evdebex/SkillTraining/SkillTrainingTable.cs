namespace Evdebex.SkillTraining
{
	// The skill coach's trainings by id.
	public class SkillTrainingTable : Marlboro.Xml.BaseTable<int, SkillTrainingItemData, SkillTrainingContainer, SkillTrainingTable>
	{
	}
}
