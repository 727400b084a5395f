/*
 * Wraps two server requests that fetch the system and game message lists. Each one sends a packet
 * with no body through MaldivesUnityController, then maps one named field of the ack into a
 * package object and passes it to the caller's delegate along with the request result. The package
 * stays null when the ack lacks its key.
 */
using UnityEngine;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using MaldivesUnity.Core.MaldivesWWW;
using Marlboro.SystemMessage;

public class MessageService
{
    public delegate void OnRequestSystemMessageList(MaldivesResult result, SystemMessagePackage systemMessagePackage);
    public static void RequestSystemMessageList(OnRequestSystemMessageList result)
    {
        MaldivesUnityController.Instance.SendPacket("SystemMessage/RequestSystemMessageList", null, (req_result, req, ack) =>
        {
            SystemMessagePackage systemMessagePackage = null;
            if (ack.ContainsKey("SYSTEM_MSG_LIST"))
            {
                // The node is written back to JSON text and parsed again so JsonMapper can map it
                // onto the typed SystemMessagePackage.
                systemMessagePackage = JsonMapper.ToObject<SystemMessagePackage>(ack["SYSTEM_MSG_LIST"].ToJson());
            }

            if (result != null)
            {
                result(req_result, systemMessagePackage);
            }
        });
    }

    public delegate void OnRequestGameMessageList(MaldivesResult result, GameMessagePackage gameMessagePackage);
    public static void RequestGameMessageList(OnRequestGameMessageList result)
    {
        MaldivesUnityController.Instance.SendPacket("SystemMessage/RequestGameMessageList", null, (req_result, req, ack) =>
        {
            GameMessagePackage gameMessagePackage = null;
            // The key is checked, not req_result.isSuccess, so the result and package are reported
            // independently.
            if (ack.ContainsKey("GAME_MSG_LIST"))
            {
                gameMessagePackage = JsonMapper.ToObject<GameMessagePackage>(ack["GAME_MSG_LIST"].ToJson());
            }

            if (result != null)
            {
                result(req_result, gameMessagePackage);
            }
        });
    }

}
