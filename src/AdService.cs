/*
 * Adds AD_ID to a request only when both body and id exist.
 */
using MaldivesUnity.LitJson;

public static class AdService
{
	public static void Set(JsonData json, int? adId)
	{
		if (json != null && adId.HasValue)
		{
			json["AD_ID"] = adId.Value;
		}
	}
}
