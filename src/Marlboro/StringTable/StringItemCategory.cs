namespace Marlboro.StringTable
{
	// The kinds of items whose display name is a string: the id of an item's name is "<Category>_<item id>_Name".
	public enum StringItemCategory
	{
		Audio,
	}
}
