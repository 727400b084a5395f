namespace Champion
{
	/// <summary>
	/// Where the player's promoter match stands: none offered, the promoter is still arranging it
	/// (Searched), or it is set and may be fought until its limit time (Completed).
	/// </summary>
	public enum MatchState
	{
		None = 0,
		Searched = 1,
		Completed = 2,
	}
}
