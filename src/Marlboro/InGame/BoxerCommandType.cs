namespace Marlboro.InGame
{
	// The kinds of command the AI gives its boxer (what a delay is looked up for).
	public enum BoxerCommandType
	{
		Attack,
		Evade,
		Block,
		Clinch,
	}
}
