/*
 * Describes the terms info request: fixed test and live addresses, no UseOrigin switch, and a
 * query filled with game, market and zone values.
 */
using UnityEngine;
using MaldivesUnity;

namespace NorveVan.Model
{
    public class GetTermsRequest : NorveVanRequest
    {
        public override string TestUrl
        {
            get { return "http://ts-notice.contoso.example:10015/API/GetTermsInfo.aspx"; }
        }

        public override string LiveUrl
        {
            get { return "http://notice.contoso.example:10015/API/GetTermsInfo.aspx"; }
        }

        public override string Parameter
        {
            get { return "ssn=$SSN$&market=$MARKET$&zone=$ZONE$"; }
        }
    }
}
