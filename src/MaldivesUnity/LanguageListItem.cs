using System;
using Marlboro.StringTable;
using UnityEngine;

namespace MaldivesUnity
{
	/// <summary>
	/// A language of the language choice list: its name in the string table
	/// (Scene_OptionPopup_Language_{id}), the mark of the one chosen, and a tap that chooses it.
	/// </summary>
	public class LanguageListItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private GameObject selectMark;

		private Action<LanguageListItem> onSelect;

		public LangId langId { get; private set; }

		public void SetLanguage(LangId id, Action<LanguageListItem> onSelectLanguage)
		{
			langId = id;
			onSelect = onSelectLanguage;
			if (nameLabel != null)
			{
				nameLabel.text = StringTable.Instance.GetItem(string.Format("Scene_OptionPopup_Language_{0}", id));
			}
		}

		public void SetSelected(bool selected)
		{
			if (selectMark != null)
			{
				selectMark.SetActive(selected);
			}
		}

		void OnClick()
		{
			if (onSelect != null)
			{
				onSelect(this);
			}
		}
	}
}
