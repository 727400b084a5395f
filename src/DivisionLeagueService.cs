/*
 * Requests division-league data from the server: the current division ranking, top rankings per
 * division, one member's ranking profile and the previous week's reward. Each reply is parsed into
 * ranking and reward types before a caller-supplied delegate runs. Each request is asynchronous:
 * the method builds a listener, sends the packet and returns at once. Several methods first append
 * a no-op handler to the delegate so it can be invoked without a null check. GetTopRankerProfile
 * keeps the last fetched profile in a static field and answers repeated requests for the same
 * member from it without a server call.
 */
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using Marlboro.DivisionLeague;
using Marlboro.UserData;
using System.Collections.Generic;

public class DivisionLeagueService
{
	public delegate void OnLoadDivisionLeague (MaldivesResult result, DivisionRanking rankList);
	public delegate void OnLoadDivisionTopRanking (MaldivesResult result, DivisionTopRankingProfileData myRankData, Dictionary<int, DivisionTopRanking> rankList, int rankingTopCount);
	public delegate void OnLoadDivisionRankingProfileData (MaldivesResult result, DivisionRankingProfileData data);
	public delegate void OnLoadPrevReward (MaldivesResult result, List<Marlboro.Rewards.RewardItem> rewardList, DivisionRanking prevRankList, List<DivisionLeagueAwardData> awardDataList, int prevWeekIdx);
    public delegate void OnTopRankerProfile(UserProfileData profile);

    public static void LoadDivisionLeague(OnLoadDivisionLeague result)
    {
        // Combining with a no-op lambda turns a null argument into a non-null delegate, so
        // result.Invoke below cannot throw; a caller's delegate still runs, ahead of the no-op.
        result += (a, b) => { return; };

		MaldivesWWW.ResultListener listener = new MaldivesWWW.ResultListener((download_result, req, ack) =>
        {
			DivisionRanking rankList = null;
            if (download_result.isSuccess == true)
            {
				// On failure rankList stays null and is passed to the callback that way.
				rankList = DivisionRanking.Parse(ack["RANKING_DATA"]);
            }
            result.Invoke(download_result, rankList);
        });


        MaldivesUnityController.Instance.SendPacket("DivisionLeague/RequestDivisionRanking", new JsonData(), listener);
    }

	public static void LoadDivisionTopRanking(OnLoadDivisionTopRanking result)
	{
		result += (a, b, c, d) => { return; };
		
		MaldivesWWW.ResultListener listener = new MaldivesWWW.ResultListener((download_result, req, ack) =>
        {
			DivisionTopRankingProfileData myRank = null;
			Dictionary<int, DivisionTopRanking> rank = new Dictionary<int, DivisionTopRanking>();
			
			// These defaults, 50 entries and a single division, are reported when the reply omits
			// MAX_RANK or MAX_DIVISION and also when the request fails. A failed request yields an
			// empty dictionary, not null.
			int maxCount = 50;
			int maxDivision = 1;

            if (download_result.isSuccess == true)
            {
				if(ack.ContainsKey("MAX_DIVISION"))
				{
					maxDivision = (int)ack["MAX_DIVISION"];
				}
				
				if(ack.ContainsKey("MAX_RANK"))
				{
					maxCount = (int)ack["MAX_RANK"];
				}
				
				if(ack.ContainsKey("MY_DATA"))
				{
					myRank = JsonMapper.ToObject<DivisionTopRankingProfileData>(ack["MY_DATA"].ToJson());
				}
				
				// Division keys start at 1 and run through maxDivision inclusive, so a
				// MAX_DIVISION of 3 gives keys 1, 2 and 3.
				for(int i = 1; i <= maxDivision;++i)
				{
					DivisionTopRanking rankList = new DivisionTopRanking();
					rankList.AddRange(ack["RANKING_DATA"].ParseArray<DivisionTopRankingProfileData>());
					rank.Add(i, rankList);
				}
            }
            result.Invoke(download_result,myRank, rank, maxCount);
        });
        MaldivesUnityController.Instance.SendPacket("DivisionLeague/RequestDivisionTopRanking", new JsonData(), listener);


	}
	public static void GetDivisionRankingProfileData(long targetMemberIdx, OnLoadDivisionRankingProfileData result)
	{
		JsonData json = new JsonData ();
		json ["TARGET_MEMBER_IDX"] = targetMemberIdx;
		
		MaldivesWWW.ResultListener listener = new MaldivesWWW.ResultListener((request_result, req, ack) =>
        {
			DivisionRankingProfileData data = null;
            // Data is filled only when the call succeeded and DIVISION_PROFILE_DATA is non-null;
            // otherwise the callback gets null.
            if (request_result.isSuccess == true && ack["DIVISION_PROFILE_DATA"] != null)
			{
				data = JsonMapper.ToObject<DivisionRankingProfileData>(ack["DIVISION_PROFILE_DATA"].ToJson());
			}

			if(result != null)
				result.Invoke(request_result, data);
		});
		MaldivesUnityController.Instance.SendPacket("MatchBase/GetDivisionRankingProfileData", json, listener);

	}

	/// <summary>
	/// Wraps a JSON array of profile rows in a DivisionRanking by passing the parsed list to Set.
	/// </summary>
	public static DivisionRanking ParseRankList(JsonData json, bool isPrevRank = false)
	{
		DivisionRanking rankingList = new DivisionRanking();

		List<DivisionRankingProfileData> profile = json.ParseArray<DivisionRankingProfileData>();
		rankingList.Set(profile);

		return rankingList;
	}

	public static void LoadPrevReward(OnLoadPrevReward result)
	{
		result += (a, b, c, d, e) => { return; };

		MaldivesWWW.ResultListener listener = new MaldivesWWW.ResultListener((download_result, req, ack) =>
        {
			List<DivisionLeagueAwardData> awardList = null;
			DivisionRanking prevRankList = null;
			List<Marlboro.Rewards.RewardItem> rewardList = null;
			int prevWeek = 0;
			
            if (download_result.isSuccess == true)
            {
				// A successful reply without USER_DATA invokes the callback with null lists and
				// week 0, then returns early, skipping parsing and profile refresh.
				if( ack["USER_DATA"] == null )
				{
					result.Invoke(download_result, rewardList, prevRankList, awardList, prevWeek);
					return;
				}
				
				PCDataManager.instance.RefreshProfile(ack, true);
				
				prevRankList = ParseRankList(ack["PREV_RANKING"], true);

				if(ack["PREV_REWARD"] != null)
					rewardList = JsonMapper.ToObject<List<Marlboro.Rewards.RewardItem> >(ack["PREV_REWARD"].ToJson());

				// prevWeek stays 0 when PREV_WEEK_IDX is absent.
				if(ack["PREV_WEEK_IDX"] != null)
					prevWeek = (int)ack["PREV_WEEK_IDX"];

				PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);
            }
            result.Invoke(download_result, rewardList, prevRankList, awardList,prevWeek);
        });

        MaldivesUnityController.Instance.SendPacket("DivisionLeague/RequestPrevReward", new JsonData(), listener);

	}

	/// <summary>
	/// Single-entry cache keyed by the profile's MemberIdx and shared by every caller of
	/// GetTopRankerProfile.
	/// </summary>
	private static UserProfileData topRankerProfile = null;

	public static void GetTopRankerProfile(long targetMemberIdx, OnTopRankerProfile result)
	{
		// On a cache hit the callback runs synchronously, before this method returns, rather than
		// after a server reply.
		if (topRankerProfile != null && topRankerProfile.userprofiledata.MemberIdx == targetMemberIdx)
		{
			if (result != null)
				result.Invoke(topRankerProfile);

			return;
		}

		// Clearing first means a failed request reports null instead of a profile belonging to a
		// different member.
		topRankerProfile = null;

		UserDataService.RequestUserProfileData(targetMemberIdx, (req_result, profile) =>
		{
			if (req_result.isSuccess == true)
			{
				// On failure topRankerProfile stays null, so the callback receives null.
				topRankerProfile = profile;
			}

			if(result != null)
				result.Invoke(topRankerProfile);
		});
	}
}
