namespace Champion.SceneManagement
{
	/// <summary>
	/// The tags of the objects a background scene holds for the game to find
	/// (GameSceneManager.GetTargetObjects): the enum name is the object's tag.
	/// </summary>
	public enum TargetTag
	{
		NPC,
	}
}
