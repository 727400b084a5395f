namespace Marlboro.TutorialStep
{
	// How a package is sold: always (Normal) or as a limited event.
	public enum PackageSalesType
	{
		Normal,
	}
}
