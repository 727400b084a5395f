using System;

using UnityEngine;

using Marlboro.StringTable;

/// <summary>
/// The player's language: the one chosen in the options (kept in PlayerPrefs), else the device's.
/// </summary>
public static class MaldivesLocale
{
	private const string LanguageKey = "MaldivesLocale/UserLanguage";

	/// <summary>
	/// The chosen language, or the device's when none was chosen.
	/// </summary>
	public static LangId userLanguage
	{
		get
		{
			LangId lang;
			string saved = PlayerPrefs.GetString(MaldivesLocale.LanguageKey, string.Empty);
			if (!string.IsNullOrEmpty(saved) && Enum.TryParse<LangId>(saved, out lang))
			{
				return lang;
			}
			return MaldivesLocale.GetDefaultLanguage();
		}
	}

	public static void SelectLanguage(LangId lang)
	{
		PlayerPrefs.SetString(MaldivesLocale.LanguageKey, lang.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The device's language as a string-table language (by name, as SystemLanguage.English is
	/// LangId.English), English when the tables have no such language.
	/// </summary>
	public static LangId GetDefaultLanguage()
	{
		LangId lang;
		if (Enum.TryParse<LangId>(Application.systemLanguage.ToString(), true, out lang))
		{
			return lang;
		}
		return LangId.English;
	}

	/// <summary>
	/// The service's language code of a string-table language, matched by name (English is en); the first
	/// code when none matches.
	/// </summary>
	public static Lang ConvertToLang(LangId lang)
	{
		Lang code;
		if (lang == LangId.English)
		{
			return Lang.en;
		}
		if (Enum.TryParse<Lang>(lang.ToString(), true, out code))
		{
			return code;
		}
		return default(Lang);
	}
}
