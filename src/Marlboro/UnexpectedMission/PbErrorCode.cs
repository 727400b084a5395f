namespace Marlboro.UnexpectedMission
{
	// The match server's error codes the league search tells apart (MaldivesResult.errorCode): the request
	// didn't fit the server's state (reload the ranking), or the search must start anew. The numbers are the
	// game server's (stubs/GameServer/ErrorCode.cs: 1003 PARAMETER_MISMATCH) beside ExceptionCodes' match codes.
	public enum PbErrorCode
	{
		PARAMETER_MISMATCH = 1003,
		LEAGUE_RESEARCH_NEED = 3003,
	}
}
