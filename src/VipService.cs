/*
 * Sends VIP achievement and equip requests to the server and hands the resulting VIP list to an
 * optional callback.
 */
using System.Collections.Generic;
using MaldivesUnity.LitJson;
using MaldivesUnity;
using Marlboro.Vip;

public class VipService
{
    public delegate void OnRequestComplateSet(MaldivesResult result, List<VipInfo> vipInfo);
    public delegate void OnRequestEquip(MaldivesResult result, List<VipInfo> vipInfo);

    /// <summary>
    /// Both ids are sent as given, with no local check.
    /// </summary>
    public static void RequestComplete(int vip_id, int achiv_id, OnRequestComplateSet result)
    {
        JsonData input = new JsonData();
        input["VIPID"] = vip_id;
        input["ACHIEVEMENT_ID"] = achiv_id;

        // On success, the reply's VIP_INFO_LIST is parsed into a new list; on failure the callback
        // gets null, so the caller should check the result first.
        MaldivesUnityController.Instance.SendPacket("Vip/RequestAchieveVip", input, (packet_result, req, ack) =>
        {
            List<VipInfo> vipInfo = null;

            if (packet_result.isSuccess == true)
            {
                vipInfo = JsonMapper.ToObject<List<VipInfo>>(ack["VIP_INFO_LIST"].ToJson());
            }

            if (result != null)
            {
                result(packet_result, vipInfo);
            }
        });
    }

    public static void RequestEquip(int vip_id, OnRequestEquip result)
    {
        JsonData input = new JsonData();
        input["VIPID"] = vip_id;

        // Same reply handling as RequestComplete: the list is null unless the request succeeded.
        MaldivesUnityController.Instance.SendPacket("Vip/RequestEquipVip", input, (packet_result, req, ack) =>
        {
            List<VipInfo> vipInfo = null;

            if (packet_result.isSuccess == true)
            {
                vipInfo = JsonMapper.ToObject<List<VipInfo>>(ack["VIP_INFO_LIST"].ToJson());
            }

            if (result != null)
            {
                result(packet_result, vipInfo);
            }
        });
    }
}
