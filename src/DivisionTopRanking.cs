/*
 * A list of top-ranking rows that finds the local player by comparing each row's MEMBER_IDX with
 * PCDataManager.instance.MEMBER_IDX, and formats every row as one text line.
 */
using System.Collections.Generic;
using MaldivesUnity.Core;
using Marlboro.DivisionLeague;

public class DivisionTopRanking : List<Marlboro.DivisionLeague.DivisionTopRankingProfileData>
{
    public int MyRank
    {
        get
		{
			// Rank is list position plus one: a player in the third row gets 3, and FindIndex
			// returns -1 when the player is absent, giving 0.
			return FindIndex(o => o.MEMBER_IDX == PCDataManager.instance.MEMBER_IDX) + 1;
		}
		
    }

    public DivisionTopRankingProfileData MyData
    {
        get
        {
			// Find returns null when no row matches the local member.
			return Find(o => o.MEMBER_IDX == PCDataManager.instance.MEMBER_IDX);
        }
    }

    public override string ToString()
    {
        string temp = string.Empty;
		int rank = 1;
		foreach(DivisionTopRankingProfileData data in this)
		{
			// Each row ends with a newline; appending with += rebuilds the whole string on every
			// row.
			temp += string.Format("MEMBER_IDX : {0}, Name : {1}, Today Rank : {2}, YesterDay Rank : {3} , Score : {4}\n"
				, data.MEMBER_IDX, data.USER_NAME, data.TODAY_RANK, data.YESTERDAY_RANK, data.SCORE);
		}
        return temp;
    }
}
