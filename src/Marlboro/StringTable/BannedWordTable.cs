using System;
using System.Collections.Generic;
using System.Text;

namespace Marlboro.StringTable
{
	// The banned words, each keyed by itself; Replace masks them in a text.
	public class BannedWordTable : global::BaseTable<string, string, BannedWordContainer, BannedWordTable>
	{
		protected override void OnLoad(BannedWordContainer loaded)
		{
			if (loaded == null)
			{
				return;
			}
			foreach (BannedWordData data in loaded.items)
			{
				if (!string.IsNullOrEmpty(data.word))
				{
					Items[data.word] = data.word;
				}
			}
		}

		// The text with every banned word (in any case) replaced by as many mask characters as it has letters.
		public string Replace(string text, char mask)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			StringBuilder result = new StringBuilder(text);
			foreach (string word in Items.Keys)
			{
				int index = 0;
				string current = result.ToString();
				while ((index = current.IndexOf(word, index, StringComparison.OrdinalIgnoreCase)) >= 0)
				{
					for (int i = 0; i < word.Length; i++)
					{
						result[index + i] = mask;
					}
					index += word.Length;
				}
			}
			return result.ToString();
		}
	}
}
