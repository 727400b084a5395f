namespace Marlboro.Tutorial
{
	// Whether a tutorial option (of TutorialOptionType) is on during a tutorial. A value (struct): the
	// tutorial manager keeps one per option in an array and sets them in place.
	public struct TutorialOption
	{
		public bool isActive;
	}
}
