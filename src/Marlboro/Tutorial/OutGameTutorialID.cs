namespace Marlboro.Tutorial
{
	// The out-game tutorials the code names (their progress is kept with the in-game ones', numbered
	// apart from them).
	public enum OutGameTutorialID
	{
		SCoin = 1001,
		Wheel = 1002,
	}
}
