/*
 * Holds a division leaderboard and works out the local player's place in it lazily. Setting a list
 * or an entry only marks the data dirty. When dirty, reading MyRank, MyData or Tier, or calling
 * Get, first runs Invalidate, which sorts the list in place by score, rebuilds the member lookup,
 * finds the local player and writes the ranks. Count, the indexer and ToString read the list as it
 * stands, without sorting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Marlboro.DivisionLeague;
using MaldivesUnity.LitJson;

public class DivisionRanking
{
    /// <summary>
    /// True when items changed after the last Invalidate.
    /// </summary>
    private bool dirty;
    private List<DivisionRankingProfileData> items = new List<DivisionRankingProfileData>();
    private Dictionary<long, DivisionRankingProfileData> table = new Dictionary<long, DivisionRankingProfileData>();
    private DivisionRankingProfileData myData;

    public DivisionRanking()
    {
    }

    public DivisionRanking(List<DivisionRankingProfileData> ranking)
    {
        this.Set(ranking);
    }

    public int Count
    {
        get
        {
            return items != null ? items.Count : 0;
        }
    }

    public int MyRank
    {
        get
        {
            if (this.dirty)
            {
                this.Invalidate();
            }

            // Zero when the local player is not in the list.
            return MyData != null ? MyData.Tierrank : 0;
        }
    }

    public DivisionRankingProfileData MyData
    {
        get
        {
            if (this.dirty)
            {
                this.Invalidate();
            }

            return this.myData;
        }

        private set
        {
            this.myData = value;
        }
    }

    public int Tier
    {
        get
        {
            if (this.dirty)
            {
                this.Invalidate();
            }

            // Falls back to tier 1 when the local player is absent.
            return MyData != null ? MyData.Tier : 1;
        }
    }

    public DivisionRankingProfileData this[int index]
    {
        get
        {
            if (this.items != null && index >= 0 && index < this.items.Count)
            {
                return this.items[index];
            }

            return null;
        }
    }

    public void Set(List<DivisionRankingProfileData> rankings)
    {
        // Keeps the caller's list itself, so the later in-place sort reorders that list for the
        // caller as well.
        this.items = rankings;
        this.dirty = true;
    }

    private void Invalidate()
    {
        this.dirty = false;

        // An empty or null list leaves table null, so Get returns null until new data arrives.
        if (this.items == null || this.items.Count == 0)
        {
            this.myData = null;
            this.table = null;
            return;
        }

        // sort by score
        this.items.Sort(delegate (DivisionRankingProfileData o1, DivisionRankingProfileData o2)
        {
            // Comparing o2 against o1 gives descending order, highest score first.
            return o2.SCORE.CompareTo(o1.SCORE);
        });

        // create dictionary
        this.table = this.items.ToDictionary(p => p.MEMBER_IDX);

        if (this.table != null)
        {
            this.table.TryGetValue(MonoSingleton<PCDataManager>.instance.MEMBER_IDX, out this.myData);
        }

        int myTier = 1;
        if (this.myData != null)
        {
            // The tier comes from the local player's score alone and is then written to every
            // entry.
            myTier = Marlboro.MatchRound.TierTable.Instance.GetMyTier((int)this.myData.SCORE);
        }

        // set rank
        for (int i = 0; i < this.items.Count; i++)
        {
            // Rank is the one-based position after the sort: scores 900, 700 and 500 get Tierrank
            // 1, 2 and 3.
            this.items[i].Tierrank = i + 1;
            this.items[i].Tier = myTier;
        }
    }

    public DivisionRankingProfileData Get(long memberIdx)
    {
        DivisionRankingProfileData profile = null;
        if (this.dirty)
        {
            this.Invalidate();
        }

        if (this.table != null)
        {
            this.table.TryGetValue(memberIdx, out profile);
        }

        return profile;
    }

    public void Set(DivisionRankingProfileData ranking)
    {
        if (ranking == null)
        {
            return;
        }

        if (this.dirty)
        {
            // Brought up to date first so that the table exists before it is patched.
            this.Invalidate();
        }

        if (this.items != null)
        {
            // Any earlier entry for the same member is removed before the new one is added, so a
            // member never appears twice.
            this.items.RemoveAll(p => p.MEMBER_IDX == ranking.MEMBER_IDX);
            this.items.Add(ranking);
        }

        if (this.table != null)
        {
            this.table[ranking.MEMBER_IDX] = ranking;
        }
        // Marked dirty so the next read re-sorts and re-ranks with the new entry included.
        this.dirty = true;
    }

    public override string ToString()
    {
        string str = string.Empty;
        // The printed order is a running position in the current list order, not Tierrank.
        int order = 1;
        foreach (var data in this.items)
        {
            str += string.Format("MEMBER_IDX : {0}, Name : {1}, Rank : {2} , Score : {3}\n", data.MEMBER_IDX, data.USER_NAME, order++, data.SCORE);
        }

        return str;
    }

    #region Static Func

    public static DivisionRanking Parse(JsonData data)
    {
        DivisionRanking ranking = new DivisionRanking();
        // A null payload yields an empty ranking rather than null.
        if (data != null)
        {
            var list = data.ParseArray<DivisionRankingProfileData>();
            ranking.Set(list);
        }

        return ranking;
    }
    #endregion
}
