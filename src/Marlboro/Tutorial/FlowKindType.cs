namespace Marlboro.Tutorial
{
	// How a compulsory out-game tutorial plays: a storytelling, or one of the two custom flows.
	public enum FlowKindType
	{
		StoryTelling,
		Custom01,
		Custom02,
	}
}
