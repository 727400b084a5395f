/*
 * Reports memory-cheat messages to the server and reloads the player's profile and training stats
 * from it.
 */
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using Marlboro.Stat;
using Marlboro.UserData;

namespace Assets.Scripts.Maldives_PH2
{
	public static class CheatService
	{
		/// <summary>
		/// Fire-and-forget: the string list is sent as MSG_LIST with no callback, so the outcome is
		/// never seen here.
		/// </summary>
		public static void SendMemoryCheat(List<string> list)
		{
			JsonData jsonData = new JsonData();
			jsonData["MSG_LIST"] = JsonMapper.ToObject(JsonMapper.ToJson(list));
			MaldivesUnityController.Instance.SendPacket("CheatLog/WriteMemoryCheat", jsonData);
		}

		public static void RequestDownloadGameData()
		{
			MaldivesUnityController.Instance.SendPacket("CheatLog/DownloadGameData", new JsonData(), delegate(MaldivesResult result, JsonData req, JsonData ack)
			{
				// Failures are silent and each part is optional. USER_DATA goes through
				// InitProfile rather than RefreshProfile, and TRAINING_DATA through RefreshStat.
				if (result.isSuccess)
				{
					if (ack.ContainsKey("USER_DATA"))
					{
						PCDataManager.instance.InitProfile(JsonMapper.ToObject<ProfileData>(ack["USER_DATA"].ToJson()));
					}
					if (ack.ContainsKey("TRAINING_DATA"))
					{
						PCDataManager.instance.RefreshStat(JsonMapper.ToObject<StatData>(ack["TRAINING_DATA"].ToJson()));
					}
				}
			});
		}
	}
}
