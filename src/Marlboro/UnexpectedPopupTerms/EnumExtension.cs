using System;

namespace Marlboro.UnexpectedPopupTerms
{
	public static class EnumExtension
	{
		// The member of T named (or numbered) by the text, in any case; the fallback for an empty or unknown text.
		public static T GetEnum<T>(string text, T fallback) where T : struct
		{
			T value;
			if (!string.IsNullOrEmpty(text) && Enum.TryParse(text.Trim(), true, out value) && Enum.IsDefined(typeof(T), value))
			{
				return value;
			}
			return fallback;
		}
	}
}
