namespace Marlboro.Experience
{
	// What experience is earned for.
	public enum eExperience
	{
		GEAR,
	}
}
