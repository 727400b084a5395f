/*
 * Describes the game status request: its test and live addresses, plus a query template whose $…$
 * placeholders NorveVanConfig.Substituir fills when NorveVanRequest.CreateWWW builds the URL.
 */
using MaldivesUnity.LitJson;
using UnityEngine;
using MaldivesUnity;
using Marlboro.StringTable;

namespace NorveVan.Model
{
    public class GetGameStatusRequest : NorveVanRequest
    {
        public override string TestUrl
        {
            get { return "http://ts-udw-v2.contoso.example:10030/API/GetServiceInfo.aspx"; }
        }

        public override string LiveUrl
        {
            get
            {
                // The live host depends on the persisted UseOrigin flag, which NorveVanClient
                // flips after a failed attempt.
                string baseUrl = UseOrigin ? "http://o-udw-v2.contoso.example:10030" : "http://udw-v2.contoso.example:10030";
                return string.Format("{0}/API/GetServiceInfo.aspx", baseUrl);
            }
        }

        public override string Parameter
        {
            get { return "ssn=$SSN$&bundleid=$BUNDLEID$&market=$MARKET$&version=$GAMEVERSION$"; }
        }
    }
}
