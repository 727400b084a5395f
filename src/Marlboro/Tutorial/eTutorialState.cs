namespace Marlboro.Tutorial
{
	// A tutorial's progress on the server: not begun, begun, done.
	public enum eTutorialState
	{
		None = 0,
		Progress = 1,
		Complete = 2,
	}
}
