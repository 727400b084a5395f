namespace Champion.SceneManagement
{
	/// <summary>
	/// Raised by GameSceneManager with the scene being entered: when the change begins, once every
	/// handler has taken the new scene, and when the change has ended (background loaded).
	/// </summary>
	public delegate void SceneChangeEvent(GameSceneData scene);
}
