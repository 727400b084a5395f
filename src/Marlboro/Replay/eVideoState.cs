namespace Marlboro.Replay
{
	// Whether the replay manager is recording the match, replaying one, or neither.
	public enum eVideoState
	{
		None,
		Record,
		Replay,
	}
}
