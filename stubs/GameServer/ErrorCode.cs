// Stands in for the game's server: the error codes it answers with (RESULT_CODE). The client compares them with
// its ExceptionCodes list (src/Marlboro/ExceptionCode/ExceptionCodes.cs), which gives the same numbers to the
// ones it names: 37, 1001, 1004, 2006 and 90003; the others it shows as a plain error.
namespace GameServer
{
	public static class ErrorCode
	{
		/// <summary>
		/// The device's guest id is unknown (CLEINT_ERROR_GUID_NOT_EXIST: the client logs out).
		/// </summary>
		public const int GuidNotExist = 37;

		/// <summary>
		/// The game token of a login names no member (INVALID_TOKEN: the client forgets it).
		/// </summary>
		public const int InvalidToken = 1001;

		/// <summary>
		/// No session with that key for that member, or it ran out (no request within the session time).
		/// </summary>
		public const int InvalidSession = 1002;

		/// <summary>
		/// A request field is missing or names nothing known (PARAMETER_MISMATCH).
		/// </summary>
		public const int ParameterMismatch = 1003;

		/// <summary>
		/// The account is being withdrawn (USER_STATE_WIDTHDRAW): the client offers to cancel the withdrawal.
		/// </summary>
		public const int UserStateWithdraw = 1004;

		/// <summary>
		/// The request's path is not one this stand-in serves.
		/// </summary>
		public const int NotServed = 1099;

		public const int NotEnoughGold = 2001;

		public const int NotEnoughCash = 2002;

		public const int NotEnoughAp = 2003;

		public const int NameInUse = 2004;

		public const int CharacterExists = 2005;

		/// <summary>
		/// No shop product with that id (CONFIG_NOT_FOUND_SHOP).
		/// </summary>
		public const int ProductNotFound = 2006;

		/// <summary>
		/// A fight result for a fight that was not started (or another opponent).
		/// </summary>
		public const int NoFightStarted = 2007;

		/// <summary>
		/// The request needs a character and the member has none yet.
		/// </summary>
		public const int NoCharacter = 2008;

		/// <summary>
		/// The member's spirit gold (the clan war's pay) doesn't reach the price of a clan skill slot.
		/// </summary>
		public const int NotEnoughSpiritGold = 2009;

		/// <summary>
		/// The opponent of a revenge is under a gold shield (the client's RevengeWaitMode shows the shielded opponent's
		/// notice).
		/// </summary>
		public const int OpponentGoldShield = 90001;

		/// <summary>
		/// No ranker match point left today (CLIENT_ERROR_RANKER_GACHA_NO_CHANCE: the ranker match popup).
		/// </summary>
		public const int RankerMatchNoChance = 90003;
	}
}
