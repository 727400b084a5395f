namespace Marlboro.MatchRound
{
	// A match's grade, worse to better (the code compares grades as numbers: "at least A").
	// S_RANK is the result screen's name for S.
	public enum MatchResultGrade
	{
		Invalid = 0,
		D_RANK = 1,
		B = 2,
		A = 3,
		S = 4,
		S_RANK = S,
		SS = 5,
	}
}
