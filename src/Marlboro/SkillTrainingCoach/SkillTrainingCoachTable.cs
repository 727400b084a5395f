namespace Marlboro.SkillTrainingCoach
{
	// The skill coach's levels.
	public class SkillTrainingCoachTable : Marlboro.Xml.BaseTable<int, SkillTrainingCoachItemData, SkillTrainingCoachContainer, SkillTrainingCoachTable>
	{
	}
}
