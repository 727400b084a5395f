namespace Marlboro.AI
{
	// The AI's behaviour modules: each is one PlayMaker graph of the agent, named as the module
	// (AiAgent enables the one selected). Pattern1..Pattern5 pick the n-th pattern of the AI's list and
	// play it in PatternPlay.
	public enum AiModuleType
	{
		None,
		RandomAction,
		EvadeAttack,
		FakeAttack,
		CounterEvade,
		SmartNanta,
		Clinch,
		PatternPlay,
		Pattern1,
		Pattern2,
		Pattern3,
		Pattern4,
		Pattern5,
	}
}
