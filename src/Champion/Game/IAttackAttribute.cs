namespace Champion.Game
{
	// An attack a boxer can throw, as the AI and the tables see it: its name, punch, hand, animation and length.
	// AttackAttribute (the punches and skills) and ClinchAttribute (the clinch) are attacks.
	public interface IAttackAttribute
	{
		string ID { get; }
		AttackType type { get; }
		SideType side { get; }
		string animName { get; }
		float duration { get; }
	}
}
