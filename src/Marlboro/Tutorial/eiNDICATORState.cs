namespace Marlboro.Tutorial
{
	// The current guide indicator: waiting for its begin conditions, or shown and waiting for its end.
	public enum eiNDICATORState
	{
		None = 0,
		Begin = 1,
		End = 2,
	}
}
