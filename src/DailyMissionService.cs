/*
 * Wraps three daily-mission server calls: update progress, mark completed, and fetch the current
 * status. Each call builds a JSON request, sends it through
 * MaldivesUnityController.Instance.SendPacket, and in the reply listener turns the MISSION_DATA
 * field into a DailyMissionStatus. It then passes that status and the result to an optional
 * callback. The completion path also parses REWARD_LIST, refreshes the player profile from
 * USER_DATA and applies the rewards. A set of GUILayout buttons drives all three calls by hand,
 * and missionValue holds the running value sent on each update press.
 */
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using Marlboro.DailyMission;
using UnityEngine;

public class DailyMissionService : MaldivesBase<DailyMissionService>
{
	/// <summary>
	/// The three delegate types share one signature; the status argument is null whenever the call
	/// did not succeed.
	/// </summary>
	public delegate void OnUpdateDailyMission (MaldivesResult result, DailyMissionStatus status); 
	public delegate void OnCompletedDailyMission (MaldivesResult result, DailyMissionStatus status); 
	public delegate void OnGetDailyMission (MaldivesResult result, DailyMissionStatus status); 

	//test
	int missionValue = 0;
	/// <summary>
	/// Immediate-mode GUI that must run inside an OnGUI pass, where each Button returns true on the
	/// frame it is clicked. Each "update" press adds 100 before sending, so successive presses send
	/// 100, 200, 300.
	/// </summary>
	public void OnGUITest()
	{
		int missionId = 351;
		if(GUILayout.Button("update"))
		{
			missionValue +=100;
			DailyMissionService.RequestUpdateDailyMission(351, missionValue, null);
		}

		if(GUILayout.Button("Get"))
		{
			DailyMissionService.RequestGetDailyMission (null);
		}

		if(GUILayout.Button("clear"))
		{
			DailyMissionService.RequestCompletedDailyMission(missionId, null);
		}
	}

	public static void RequestUpdateDailyMission(int missionId, int missionValue, OnUpdateDailyMission result)
	{
		JsonData json = new JsonData ();
		json ["MISSION_ID"] = missionId;
		json ["MISSION_VALUE"] = missionValue;

		// Sending is asynchronous: the listener runs when the server replies, and it invokes the
		// callback on both success and failure, with nextStatus left null on failure.
		MaldivesUnityController.Instance.SendPacket("DailyMission/RequestUpdateDailyMission",
		                                            json,
		                                            new MaldivesWWW.ResultListener ((update_result, req, ack) =>
        	{
				DailyMissionStatus nextStatus = null;
				if(update_result.isSuccess)
					nextStatus = JsonMapper.ToObject<DailyMissionStatus>((string)ack["MISSION_DATA"].ToJson ());
	
				// A null callback is accepted; the request is still sent and the reply still
				// parsed.
				if (result != null)
					result.Invoke (update_result, nextStatus);
			}));
	}
	
	public static void RequestCompletedDailyMission(int missionId, OnCompletedDailyMission result)
	{
		JsonData json = new JsonData ();
		json ["MISSION_ID"] = missionId;

		MaldivesUnityController.Instance.SendPacket("DailyMission/RequestCompletedDailyMission",
		                                            json,
		                                            new MaldivesWWW.ResultListener ((completed_result, req, ack) =>
        	{
				DailyMissionStatus nextStatus = null;
				System.Collections.Generic.List<Marlboro.Rewards.GameItemReward> reward = null;
				// The profile refresh and reward application happen before the callback, so the
				// caller's handler already sees the updated profile. The parsed reward list is
				// applied here but is not passed to the caller.
				if(completed_result.isSuccess)
				{
					nextStatus = JsonMapper.ToObject<DailyMissionStatus>(ack["MISSION_DATA"].ToJson ());
					reward = JsonMapper.ToObject<System.Collections.Generic.List<Marlboro.Rewards.GameItemReward>>(ack["REWARD_LIST"].ToJson());
					
					PCDataManager.instance.RefreshProfile(ack["USER_DATA"],true);
					RewardService.ApplyReward(reward);
			}
	
				if (result != null)
					result.Invoke (completed_result, nextStatus);
			}));
	}

	
	public static void RequestGetDailyMission(OnGetDailyMission result)
	{
		// The get request carries an empty JSON body.
		JsonData json = new JsonData ();

		
		MaldivesUnityController.Instance.SendPacket("DailyMission/RequestGetDailyMission",
		                                            json,
		                                            new MaldivesWWW.ResultListener ((get_result, req, ack) =>
        	{
				DailyMissionStatus nextStatus = null;
				if(get_result.isSuccess)
				{
					nextStatus = JsonMapper.ToObject<DailyMissionStatus>(ack["MISSION_DATA"].ToJson ());
				}
	
				if (result != null)
					result.Invoke (get_result, nextStatus);
			}));
	}
}
