/*
 * Parses the notice info reply by hand rather than through type mapping. It keeps only the lobby
 * flag and whether the server's latest stamp is newer than the one saved locally. Timeout and
 * retry count come from the shared settings instead of the base defaults.
 */
using System;
using Champion.Util;
using MaldivesUnity.LitJson;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro.GameAuth;

namespace NorveVan.Model
{
    public class GetNoticeUrlResponse : NorveVanResponse
    {
        protected override Type requestType
        {
            get { return typeof(GetNoticeUrlRequest); }
        }

        protected override Type resultType
        {
            get { return typeof(GetNoticeUrlResult); }
        }

        public GetNoticeUrlResult GetNoticeUrlResult
        {
            get { return this.Result as GetNoticeUrlResult; }
        }
        protected override float timeOutSecond
        {
            get { return Champion.Util.Settings.Instance.timeoutSeconds; }
        }

        protected override int retryCountMax
        {
            get { return Champion.Util.Settings.Instance.retryCount; }
        }

        internal override NorveVanResult ParseResult(string json)
        {
            var result = new GetNoticeUrlResult();
            JsonData jsonData = JsonMapper.ToObject(json);
            if(jsonData["data"] != null)
            {
                result.IsLobbyList = (bool)jsonData["data"]["lobby"];
                int prevStamp = CommonUtil.GetInt("latest_stamp", 0);
                int currStamp = (int)jsonData["data"]["latest_stamp"];
                // Example: a saved stamp of 5 and a reply of 7 give true, then 7 is stored, so the
                // same reply later gives false; with no saved value the default 0 is compared.
                result.IsNewLobbyList = currStamp > prevStamp ? true : false;
                CommonUtil.SetInt("latest_stamp", currStamp);
            }
            return result;
        }
    }
}
