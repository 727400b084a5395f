using System;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// Switches a group of widgets between named looks (a rarity frame, a currency icon, the
	/// max-level look): each style names the sprite and colour of the target widgets and the objects
	/// shown with it; Select applies one by name or by its index, and hides the objects of the
	/// others. An unknown name selects the default style.
	/// </summary>
	public class UIWidgetStyleController : MonoBehaviour
	{
		[Serializable]
		public class Style
		{
			public string name;

			/// <summary>
			/// The sprite the target sprites show (empty: they keep theirs).
			/// </summary>
			public string spriteName;

			public Color color = Color.white;

			/// <summary>
			/// Objects shown while this style is selected.
			/// </summary>
			public List<GameObject> shows = new List<GameObject>();
		}

		[SerializeField]
		private List<UIWidget> targets = new List<UIWidget>();

		[SerializeField]
		private List<Style> styles = new List<Style>();

		[SerializeField]
		private string defaultStyle = string.Empty;

		public string DefaultStyleName
		{
			get
			{
				if (!string.IsNullOrEmpty(defaultStyle))
				{
					return defaultStyle;
				}
				return styles.Count > 0 ? styles[0].name : string.Empty;
			}
		}

		/// <summary>
		/// The name of the style shown (null before any).
		/// </summary>
		public string current { get; private set; }

		public void Select(string styleName)
		{
			int index = styles.FindIndex(s => string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase));
			if (index < 0)
			{
				index = styles.FindIndex(s => s.name == DefaultStyleName);
			}
			Select(index);
		}

		public void Select(int index)
		{
			if (index < 0 || index >= styles.Count)
			{
				return;
			}

			for (int i = 0; i < styles.Count; ++i)
			{
				if (i == index)
				{
					continue;
				}
				foreach (GameObject go in styles[i].shows)
				{
					if (go != null)
					{
						go.SetActive(false);
					}
				}
			}

			Style style = styles[index];
			foreach (GameObject go in style.shows)
			{
				if (go != null)
				{
					go.SetActive(true);
				}
			}
			foreach (UIWidget widget in targets)
			{
				if (widget == null)
				{
					continue;
				}
				widget.color = style.color;
				UISprite sprite = widget as UISprite;
				if (sprite != null && !string.IsNullOrEmpty(style.spriteName))
				{
					sprite.spriteName = style.spriteName;
				}
			}
			current = style.name;
		}
	}
}
