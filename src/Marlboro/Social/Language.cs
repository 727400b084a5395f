namespace Marlboro.Social
{
	/// <summary>
	/// The texts of the social panels: the string table of the player's language.
	/// </summary>
	public static class Language
	{
		public static Marlboro.StringTable.StringTable instance
		{
			get { return Marlboro.StringTable.StringTable.Instance; }
		}
	}
}
