/*
 * For the current language, OnLoad copies the system strings saved by SetSystemString and lays the
 * loaded table's rows over them. It stores that one dictionary under language in Items. All reads
 * go through TryGetItem: GetItem, IsExist, Format and GetItemName all build on it. TableName
 * follows language, so a Language change reloads the new language's file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Xml;

namespace Marlboro.StringTable
{
	// The texts of the current language, by string id: the language's table (StringTable_<LangId>.xml) over the
	// system strings (strings/<LangId>.xml, set before the tables load). An id with no text reads as itself.
	public class StringTable : global::BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
	{
		private static LangId language = LangId.English;
		private static readonly Dictionary<LangId, Dictionary<string, string>> systemStrings = new Dictionary<LangId, Dictionary<string, string>>();

		// The table (UITerms names it in lower case).
		public static StringTable instance
		{
			get { return Instance; }
		}

		// The current language. Changing it reloads a loaded table in the new language.
		public static LangId Language
		{
			get { return language; }
			set
			{
				// Setting the same language returns at once and does no reload.
				if (language == value)
				{
					return;
				}
				language = value;
				if (Instance.IsLoaded)
				{
					TableFiles.Load(Instance, TableFiles.IsLocalBuild);
				}
			}
		}

		public override string TableName
		{
			get { return "StringTable_" + language; }
		}

		public static void SetSystemString(StringBaseContainer container)
		{
			Dictionary<string, string> strings = container.ToDictionary();
			systemStrings[container.Language] = strings;

			Dictionary<string, string> current;
			// System strings that arrive after the table has loaded only fill missing ids, so the
			// language table's texts keep priority.
			if (Items.TryGetValue(container.Language, out current))
			{
				foreach (KeyValuePair<string, string> pair in strings)
				{
					if (!current.ContainsKey(pair.Key))
					{
						current[pair.Key] = pair.Value;
					}
				}
			}
		}

		// A language is offered when its system strings ship with the program.
		public static bool CheckSupportLanguage(LangId langId)
		{
			return Resources.Load<TextAsset>(string.Format("strings/{0}", langId)) != null;
		}

		protected override void OnLoad(StringContainer loaded)
		{
			// System strings go in first, so a row of the same id in the loaded table replaces
			// them.
			Dictionary<string, string> strings = new Dictionary<string, string>();
			Dictionary<string, string> system;
			if (systemStrings.TryGetValue(language, out system))
			{
				foreach (KeyValuePair<string, string> pair in system)
				{
					strings[pair.Key] = pair.Value;
				}
			}
			if (loaded != null)
			{
				foreach (KeyValuePair<string, string> pair in loaded.ToDictionary())
				{
					strings[pair.Key] = pair.Value;
				}
			}
			Items[language] = strings;
		}

		public bool TryGetItem(string id, out string text)
		{
			text = null;
			if (string.IsNullOrEmpty(id))
			{
				return false;
			}
			Dictionary<string, string> strings;
			if (Items.TryGetValue(language, out strings) && strings.TryGetValue(id, out text))
			{
				return true;
			}
			// When the language's table has not loaded, the system strings alone answer.
			return systemStrings.TryGetValue(language, out strings) && strings.TryGetValue(id, out text);
		}

		public bool IsExist(string id)
		{
			string text;
			return TryGetItem(id, out text);
		}

		public string GetItem(string id)
		{
			string text;
			if (TryGetItem(id, out text))
			{
				return text;
			}
			// A null id returns the empty string rather than null.
			return id ?? string.Empty;
		}

		public string Format(string id, params object[] args)
		{
			string format = GetItem(id);
			if (args == null || args.Length == 0)
			{
				return format;
			}
			try
			{
				return string.Format(format, args);
			}
			catch (FormatException e)
			{
				Debug.LogError(string.Format("String {0}: {1}", id, e.Message));
				return format;
			}
		}

		public string GetItemName(StringItemCategory category, string itemId)
		{
			// Example: category Audio with itemId "12" looks up "Audio_12_Name".
			return GetItem(string.Format("{0}_{1}_Name", category, itemId));
		}
	}
}
