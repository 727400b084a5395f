namespace Marlboro.UserData
{
	// The orders and filters of the gear lists: the gloves or armors of one line first, or by grade. The equipment
	// screen's sort lists carry the glove orders as 0 to 4 and the armor orders as 5 to 7 (UIGearModifyPanel).
	public enum eSortOrder
	{
		GLOVE_ALL,
		GLOVE_MEGAPUNCH,
		GLOVE_JAB,
		GLOVE_HOOK,
		GLOVE_UPPERCUT,
		ARMOR_ALL,
		ARMOR_HP,
		ARMOR_DEF,
		GRADE_DESC,
		GLOVE_HP,
	}
}
