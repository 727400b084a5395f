/*
 * Describes the notice info request: a fixed test address, a live host chosen by the persisted
 * UseOrigin flag, and a query filled with game, market, zone, language and country values.
 */
using UnityEngine;

namespace NorveVan.Model
{
    public class GetNoticeUrlRequest : NorveVanRequest
    {
        public override string TestUrl
        {
            get { return "http://ts-notice-ext.contoso.example:10025/api/baseinfo"; }
        }

        public override string LiveUrl
        {
            get
            {
                string baseUrl = UseOrigin ? "http://ng-cp.contoso.example:10025" : "http://notice-ext.contoso.example:10025";
                return string.Format("{0}/api/baseinfo", baseUrl);
            }
        }

        public override string Parameter
        {
            get { return "ssn=$SSN$&market=$MARKET$&zone=$ZONE$&lang=$LANG$&country=$COUNTRY$"; }
        }
    }
}
