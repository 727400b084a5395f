using System;
using System.Collections.Generic;

namespace Marlboro.Tutorial
{
	// A table cell's comma-separated list read as a list of T (ints, enum names, texts).
	public static class TutorialIdList
	{
		public static List<T> Parse<T>(string cell)
		{
			List<T> list = new List<T>();
			foreach (string part in XmlUtil.Split(cell))
			{
				Type type = typeof(T);
				if (type.IsEnum)
				{
					list.Add((T)Enum.Parse(type, part, true));
				}
				else
				{
					list.Add((T)Convert.ChangeType(part, type, System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			return list;
		}
	}
}
