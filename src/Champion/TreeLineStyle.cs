using System.Collections.Generic;
using UnityEngine;

namespace Champion
{
	/// <summary>
	/// The sprite, colour and thickness a tree line takes in each eTreeLineStyle: an on line is the
	/// bright, thicker one, an off line the dim, thin one.
	/// </summary>
	public class TreeLineStyle
	{
		public string SpriteName { get; private set; }

		public Color Color { get; private set; }

		public int Size { get; private set; }

		private static readonly Dictionary<eTreeLineStyle, TreeLineStyle> styles = new Dictionary<eTreeLineStyle, TreeLineStyle>
		{
			{ eTreeLineStyle.Off, new TreeLineStyle { SpriteName = "TreeLine_Off", Color = new Color(0.35f, 0.35f, 0.35f, 1f), Size = 4 } },
			{ eTreeLineStyle.On, new TreeLineStyle { SpriteName = "TreeLine_On", Color = Color.white, Size = 6 } },
		};

		/// <summary>
		/// The style's look; null for a style without one.
		/// </summary>
		public static TreeLineStyle Get(eTreeLineStyle style)
		{
			TreeLineStyle data;
			styles.TryGetValue(style, out data);
			return data;
		}
	}
}
