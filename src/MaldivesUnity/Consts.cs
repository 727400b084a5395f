namespace MaldivesUnity
{
	/// <summary>
	/// The platform layer's code lists: the client's own error codes (MaldivesResult tag CLIENT) and the
	/// service environment that picks the status and notice servers (Configuration.PelvedexEnvironment).
	/// </summary>
	public static class Consts
	{
		public enum ClientErrorResultCode
		{
			SocialPlatformAuthFail = 1,
			InAppPurchaseCancel = 2,
			GoogleIabConnectingError = 3,
			GoogleIabConnectingError_GPM1002 = 4,
			GoogleIabConnectingError_GP7 = 5,
			MaldivesResourcesNetwork = 6,
			MaldivesResourcesStorage = 7,
			MaldivesResourcesServerError = 8,
			NetworkError = 9,
			InvalidResponse = 10,
		}

		public enum PelvedexEnvironment
		{
			Live = 0,
			Test = 1,
		}
	}
}
