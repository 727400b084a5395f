using System;
using System.Collections.Generic;
using System.IO;
using MaldivesUnity.LitJson;
using Marlboro.MatchBot;
using UnityEngine;

namespace Marlboro.Replay
{
	// A recorded match: its id, the two boxers' profiles (Player1 the recording player) and the events
	// in order. Kept as JSON: sent with the match result, fetched back from the replay's address, and
	// saved to a file of the device.
	public class ReplayVideo
	{
		public const string FolderName = "Replay";

		public string GUID;
		public MatchUserProfile Player1;
		public MatchUserProfile Player2;
		public List<ReplayEvent> ActionList = new List<ReplayEvent>();

		public ReplayVideo()
		{
			GUID = Guid.NewGuid().ToString("N");
		}

		public void WriteActor(MatchUserProfile player, MatchUserProfile target)
		{
			Player1 = player;
			Player2 = target;
		}

		public void Record(ReplayEvent replayEvent)
		{
			if (replayEvent == null)
			{
				return;
			}
			if (ActionList == null)
			{
				ActionList = new List<ReplayEvent>();
			}
			ActionList.Add(replayEvent);
		}

		public string ToJson()
		{
			return JsonMapper.ToJson(this);
		}

		// The replay of the JSON text and its id; null (and no id) for an empty text.
		public static ReplayVideo LoadReplayJson(string json, out string guid)
		{
			guid = null;
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			ReplayVideo video = JsonMapper.ToObject<ReplayVideo>(json);
			if (video != null)
			{
				if (video.ActionList == null)
				{
					video.ActionList = new List<ReplayEvent>();
				}
				guid = video.GUID;
			}
			return video;
		}

		public static string GetReplayFilePath(string fileName)
		{
			return Path.Combine(Path.Combine(Application.persistentDataPath, FolderName), fileName);
		}

		// Writes the replay to <persistentDataPath>/Replay/<fileName>.
		public static void SaveReplayFile(string fileName, ReplayVideo video)
		{
			if (video == null || string.IsNullOrEmpty(fileName))
			{
				return;
			}
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				fileName = fileName.Replace(c, '_');
			}
			string path = GetReplayFilePath(fileName);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, video.ToJson());
		}
	}
}

