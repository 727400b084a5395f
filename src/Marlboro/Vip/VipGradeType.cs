namespace Marlboro.Vip
{
	// The VIP (sponsor) grades.
	public enum VipGradeType
	{
		VIP_GRADE_NONE = 0,
		Bronze = 1,
		VIP_25 = 2,
	}
}
