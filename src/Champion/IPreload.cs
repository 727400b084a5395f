namespace Champion
{
	/// <summary>
	/// A part that loads its assets ahead of use (a fight's animations, effects, sequences); isDone
	/// turns true once everything it started loading is ready.
	/// </summary>
	public interface IPreload
	{
		bool isDone { get; }
	}
}
