namespace Marlboro.UnexpectedMission
{
	// The match server's error codes the league search tells apart (MaldivesResult.errorCode): the request
	// didn't fit the server's state (reload the ranking), or the search must start anew.
	public enum PbErrorCode
	{
		PARAMETER_MISMATCH = 10002,
		LEAGUE_RESEARCH_NEED = 40001,
	}
}
