using System.Collections.Generic;
using Marlboro.UserData;

/// <summary>
/// Reading the counters of a play log list (the player's, kept by PlayLogManager, or an opponent's,
/// read by the AI): a counter is kept per kind and sub type.
/// </summary>
public static class PlayLogExtension
{
	/// <summary>
	/// The counter of the kind and sub type; 0 when the list has none.
	/// </summary>
	public static long GetValue(this List<PlayLog> logs, PlayLogType type, short subType)
	{
		if (logs == null)
		{
			return 0;
		}

		for (int i = 0; i < logs.Count; ++i)
		{
			PlayLog log = logs[i];
			if (log != null && log.Type == type && log.SubType == subType)
			{
				return log.Value;
			}
		}
		return 0;
	}

	/// <summary>
	/// The counter of the kind over all its sub types.
	/// </summary>
	public static long GetValue(this List<PlayLog> logs, PlayLogType type)
	{
		if (logs == null)
		{
			return 0;
		}

		long sum = 0;
		for (int i = 0; i < logs.Count; ++i)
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
