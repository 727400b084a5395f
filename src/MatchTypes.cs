using Marlboro.MatchRound;

/// <summary>
/// Match types under the names the cut-scene events test them by.
/// </summary>
public static class MatchTypes
{
	/// <summary>
	/// A fight of the story campaign (the arcade's daily matches, boss fights among them).
	/// </summary>
	public const MatchType DC_NORMAL = MatchType.DAILY;
}
