namespace Marlboro.UserData
{
	// The orders and filters of the gear lists: by grade, or the gloves or armors of one line first.
	public enum eSortOrder
	{
		GRADE_DESC,
		GLOVE_ALL,
		GLOVE_MEGAPUNCH,
		GLOVE_JAB,
		GLOVE_HOOK,
		GLOVE_UPPERCUT,
		GLOVE_HP,
		ARMOR_ALL,
		ARMOR_HP,
		ARMOR_DEF,
	}
}
