namespace MaldivesUnity.Util
{
	/// <summary>
	/// The cut scenes CutSceneManager plays, named as the logical scenes (GameSceneTable) they open;
	/// Invalid for none.
	/// </summary>
	public enum eCutSceneMode
	{
		Invalid,
	}
}
