/*
 * The player's play log: one counter per kind of event (PlayLogType) and, for the kinds counted per
 * item, per sub type (a glove grade, an NPC id...). The server keeps the counters; the game data
 * brings them all (PLAY_LOG_LIST) and each answer that changed some brings those again, which
 * RefreshPlayLog lays over the kept ones. Achievements, missions and the AI read the counters.
 */
using System.Collections.Generic;
using MaldivesUnity.LitJson;
using Marlboro.UserData;

public class PlayLogManager : MonoSingleton<PlayLogManager>
{
	private const string PlayLogListKey = "PLAY_LOG_LIST";

	private List<PlayLog> logList = new List<PlayLog>();

	/// <summary>
	/// Every counter kept, one entry per kind and sub type.
	/// </summary>
	public List<PlayLog> LogList
	{
		get { return logList; }
	}

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	public override void Init(Intent it)
	{
		logList = new List<PlayLog>();

		if (it != null && it.Contains(PlayLogListKey))
		{
			JsonData list = it[PlayLogListKey] as JsonData;
			if (list != null)
			{
				RefreshPlayLog(list.ParseArray<PlayLog>());
			}
		}
	}

	public override void OnReset()
	{
		logList = new List<PlayLog>();
	}

	/// <summary>
	/// Lays the counters of an answer (PLAY_LOG_LIST) over the kept ones; an answer without them
	/// changes nothing.
	/// </summary>
	public void RefreshPlayLog(JsonData ack)
	{
		if (ack == null || ack.ContainsKey(PlayLogListKey) == false)
		{
			return;
		}

		RefreshPlayLog(ack[PlayLogListKey].ParseArray<PlayLog>());
	}

	/// <summary>
	/// Each received counter replaces the kept one of its kind and sub type, or is added.
	/// </summary>
	public void RefreshPlayLog(List<PlayLog> list)
	{
		if (list == null)
		{
			return;
		}

		for (int i = 0; i < list.Count; ++i)
		{
			PlayLog log = list[i];
			if (log == null)
			{
				continue;
			}

			int index = logList.FindIndex(kept => kept.Type == log.Type && kept.SubType == log.SubType);
			if (index >= 0)
			{
				logList[index] = log;
			}
			else
			{
				logList.Add(log);
			}
		}
	}

	/// <summary>
	/// The counter of the kind and sub type; 0 when none was kept.
	/// </summary>
	public long GetValue(PlayLogType type, short subType)
	{
		for (int i = 0; i < logList.Count; ++i)
		{
			PlayLog log = logList[i];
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
	public long GetValue(PlayLogType type)
	{
		return logList.GetValue(type);
	}
}
