/*
 * Turns a table's comma-separated 0..255 channel text into a Unity Color, falling back to white
 * when the text or any part is unreadable.
 */
using System.Globalization;
using UnityEngine;

namespace Marlboro.MatchRound
{
	public static class ColorExtensions
	{
		// "r,g,b" or "r,g,b,a" in 0..255 (a table's colour); white for an empty or unreadable text.
		public static Color ParseFromIntValues(string values)
		{
			if (string.IsNullOrEmpty(values))
			{
				return Color.white;
			}
			string[] parts = values.Split(',');
			if (parts.Length < 3)
			{
				return Color.white;
			}
			// Alpha defaults to 1, so "255,0,0" gives opaque red; parts past the fourth are
			// ignored.
			float[] channels = new float[] { 1f, 1f, 1f, 1f };
			for (int i = 0; i < parts.Length && i < 4; i++)
			{
				int value;
				if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				{
					return Color.white;
				}
				// Clamps before scaling, so "300" gives 1.
				channels[i] = Mathf.Clamp(value, 0, 255) / 255f;
			}
			return new Color(channels[0], channels[1], channels[2], channels[3]);
		}
	}
}
