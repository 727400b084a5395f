namespace Marlboro.Storytelling
{
	// How a storytelling line moves its speaker: stays (None), or leaves the scene.
	public enum StorytellingTransformType
	{
		None,
		Leave,
		Out,
	}
}
