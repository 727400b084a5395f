namespace Champion
{
	/// <summary>
	/// Where the player's scheduled match stands (PromoterMatchManager.State): none, an opponent
	/// found and waiting, or played.
	/// </summary>
	public enum MatchState
	{
		None,
		Searched,
		Completed,
	}
}
