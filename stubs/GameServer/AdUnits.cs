// Stands in for the game's server: the member's rewarded-video ad units (DATA AD_INFO_LIST [{AD_ID, VALUE,
// REMAIN_COUNT, USE_COUNT}]): a request sent for an ad just watched (AD_ID) uses one view of its unit.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class AdUnits
	{
		/// <summary>
		/// Uses one view of the member's ad unit adId (refused when none is left) and answers the units after it.
		/// </summary>
		public static JsonArray Use(Member me, long adId)
		{
			JsonArray units = Json.List(me.Data, "AD_INFO_LIST");
			JsonObject unit = Json.Find(units, "AD_ID", adId);
			if (unit == null || Json.Int(unit, "REMAIN_COUNT") <= 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no view left of ad " + adId);
			}
			unit["REMAIN_COUNT"] = Json.Int(unit, "REMAIN_COUNT") - 1;
			unit["USE_COUNT"] = Json.Int(unit, "USE_COUNT") + 1;
			return (JsonArray)Json.Copy(units);
		}
	}
}
