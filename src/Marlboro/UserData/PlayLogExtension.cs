using System.Collections.Generic;

namespace Marlboro.UserData
{
	public static class PlayLogExtension
	{
		// The counter of the kind in the list, summed over its sub types; 0 when the list has none.
		public static long GetValue(this List<PlayLog> logs, PlayLogType type)
		{
			long sum = 0;
			if (logs == null)
			{
				return sum;
			}
			for (int i = 0; i < logs.Count; i++)
			{
				PlayLog log = logs[i];
				if (log != null && log.Type == type)
				{
					sum += log.Value;
				}
			}
			return sum;
		}
	}
}
