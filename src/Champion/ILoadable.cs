namespace Champion
{
	/// <summary>
	/// A part that loads in the background after a scene change (the background scene);
	/// GameSceneManager waits until isLoaded before it ends the change.
	/// </summary>
	public interface ILoadable
	{
		bool isLoaded { get; }
	}
}
