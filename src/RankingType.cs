// Which ranking a ranking profile (TCRankingProfile.RankType) was ranked in.
public enum RankingType
{
	DIVISION_LEAGUE = 0,
}
