namespace Marlboro.SkillTrainingCoach
{
	// A coach's task: none, a training running (Playing; Running while the skill coach works toward its
	// level-up), or a training done and not collected yet.
	public enum eTaskType
	{
		None = 0,
		Playing = 1,
		Running = Playing,
		Complet = 2,
	}
}
