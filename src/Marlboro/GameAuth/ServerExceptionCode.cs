namespace Marlboro.GameAuth
{
	// Server error codes the client tells apart besides the exception codes: the league week the request
	// named has ended.
	public enum ServerExceptionCode
	{
		SEASON_WEEK_IS_NOT_EQUAL = 60001,
	}
}
