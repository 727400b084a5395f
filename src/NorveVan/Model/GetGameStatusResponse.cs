/*
 * Turns the game status reply into a GetGameStatusResult. The whole JSON is first mapped onto the
 * result type. The maintenance and market update messages and the version status sit under
 * sub-objects, so they are then read by hand from the raw tree.
 */
using System;
using MaldivesUnity.LitJson;

namespace NorveVan.Model
{
    public class GetGameStatusResponse : NorveVanResponse
    {
        protected override Type requestType
        {
            get { return typeof(GetGameStatusRequest); }
        }

        protected override Type resultType
        {
            get { return typeof(GetGameStatusResult); }
        }

        public GetGameStatusResult GetGameStatusResult
        {
            get { return this.Result as GetGameStatusResult; }
        }

        internal override NorveVanResult ParseResult(string json)
        {
            var result = JsonMapper.ToObject(json, this.resultType) as GetGameStatusResult;

            JsonData jsonData = JsonMapper.ToObject(json);//전체 맵을 데이터에 저장
            if (jsonData.ContainsKey("globalMsg") == true)
            {
                // Each subtree is turned back into JSON text so the mapper can fill the nested
                // class; both maintenance and marketUpdate must be present whenever globalMsg is.
                string maintenanceJson = jsonData["globalMsg"]["maintenance"].ToJson().ToString(); //key 값으로 변환
                string marketUpdateJson = jsonData["globalMsg"]["marketUpdate"].ToJson().ToString(); //key 값으로 변환

                result.MaintenanceMsg = JsonMapper.ToObject(maintenanceJson, typeof(GetGameStatusResult.MaintenanceInfo)) as GetGameStatusResult.MaintenanceInfo;
                result.MarketUpdateMsg = JsonMapper.ToObject(marketUpdateJson, typeof(GetGameStatusResult.MarketUpdateInfo)) as GetGameStatusResult.MarketUpdateInfo;
            }

            //SDK 상태 정보
            if (jsonData.ContainsKey("data") == true)
            {
                // Read only when a data object exists; otherwise VersionStatus stays null.
                result.VersionStatus = jsonData["data"].GetObject<string>("versionStatus");
            }

            return result;
        }
    }
}
