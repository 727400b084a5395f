/*
 * Holds one setting's raw string value and converts it on each call, never caching the result.
 * Number parsing uses the invariant culture, so "1.5" reads the same on every device locale.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Marlboro.GameCustomData
{
	// One named setting of the game: <Data ID="1" Name="SESSION_UPDATE_TIME" Value="60"/>. Durations are seconds.
	public class GameCustomData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;

		[XmlAttribute("Name")] public string name;

		[XmlAttribute("Value")] public string value;

		public string GetString()
		{
			return value;
		}

		public int GetInt()
		{
			int result;
			// An integer parse that fails falls back to a truncated float parse, so "2.7" gives 2
			// and unparsable text gives 0.
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (int)GetFloat();
		}

		public long GetLong()
		{
			long result;
			return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (long)GetFloat();
		}

		public float GetFloat()
		{
			float result;
			// Empty, null or malformed text yields 0, which GetSeconds turns into a zero span.
			return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
		}

		// "1", "true", "Y" are on.
		public bool GetBool()
		{
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}
			// The value is trimmed first, so " Y " counts as on; "0", "no" and any other text
			// count as off.
			string v = value.Trim();
			return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase) || v.Equals("Y", StringComparison.OrdinalIgnoreCase);
		}

		public TimeSpan GetSeconds()
		{
			return TimeSpan.FromSeconds(GetFloat());
		}

		// The value's comma-separated parts.
		public string[] GetParts()
		{
			return XmlUtil.Split(value);
		}
	}
}
