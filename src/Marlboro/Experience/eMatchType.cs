namespace Marlboro.Experience
{
	// The match an experience gain comes from.
	public enum eMatchType
	{
		NONE,
	}
}
