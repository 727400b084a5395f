/*
 * Fetches the play records of the member given by memberIdx from Profile/RequestPlayRecord and
 * passes them to the caller as a list of PlayLog. The list is null when the request fails.
 */
using UnityEngine;

using MaldivesUnity;
using MaldivesUnity.Core.MaldivesWWW;

using MaldivesUnity.LitJson;
using Marlboro.UserData;
using System.Collections.Generic;

public class PlayLogService
{
    public delegate void OnGetPlayLogAll(MaldivesResult result, List<PlayLog> logList);

    public static void GetPlayLogAll(long memberIdx, OnGetPlayLogAll result)
    {
        JsonData packetBody = new JsonData();
        packetBody["TARGET_MEMBER_IDX"] = memberIdx;

        MaldivesUnityController.Instance.SendPacket("Profile/RequestPlayRecord", packetBody, (download_result, req, ack) =>
        {
            List<PlayLog> logList = null;
            if (download_result.isSuccess)
            {
                logList = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_RECORD"].ToJson());
            }

            if (result != null)
            {
                result(download_result, logList);
            }
        });
    }

}
