namespace Champion.SceneManagement
{
	/// <summary>
	/// A part of the game that follows the logical scene (a GameSceneTable row): the game mode, the
	/// UI, the background. GameSceneManager calls Change with the row of each scene it enters.
	/// </summary>
	public interface IGameSceneHandler
	{
		void Change(GameSceneData scene);
	}
}
