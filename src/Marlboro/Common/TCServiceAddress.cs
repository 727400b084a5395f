namespace Marlboro.Common
{
	/// <summary>
	/// Paths of the game server's sign-in requests (MaldivesWWW posts to GameServerUrl/path).
	/// </summary>
	public static class TCServiceAddress
	{
		public static class Auth
		{
			public const string requestLogin = "GameAuth/Login";
			public const string requestXignCodeSeed = "GameAuth/RequestXignCodeSeed";
		}
	}
}
