/// <summary>
/// Which characters a text may hold, by the kind of input (FilterType): anything (None); what the
/// game's fonts can show, that is no control, surrogate (emoji) or private-use characters (Common);
/// letters and digits only, of any script (Username, the nickname).
/// </summary>
public static class FilterExtension
{
	public static bool CheckPermission(char ch, FilterType type)
	{
		switch (type)
		{
		case FilterType.None:
			return true;
		case FilterType.Username:
			return char.IsLetterOrDigit(ch) && FilterExtension.IsShowable(ch);
		default:
			return FilterExtension.IsShowable(ch);
		}
	}

	private static bool IsShowable(char ch)
	{
		if (char.IsControl(ch) || char.IsSurrogate(ch))
		{
			return false;
		}
		return char.GetUnicodeCategory(ch) != System.Globalization.UnicodeCategory.PrivateUse;
	}
}
