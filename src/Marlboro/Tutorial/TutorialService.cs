/*
 * The tutorial and out-game guide requests ("Tutorial/<action>"):
 *   BeginTutorial   TUTORIAL_ID -> REWARD_LIST [GameItemReward] (applied), TUTORIAL_PROGRESS (TutorialProgress)
 *   EndTutorial     TUTORIAL_ID -> TUTORIAL_LIST [TutorialProgress]
 *   SetIndicator / StartIndicator / EndIndicator  INDICATOR_ID
 *                   -> INDICATOR_LIST [IndicatorList] (the cleared ones), CURRENT_INDICATOR_STATE (IndicatorProgress)
 * The same keys as the game data's.
 */
using System;
using System.Collections.Generic;

using MaldivesUnity;
using MaldivesUnity.LitJson;
using Marlboro.Rewards;

namespace Marlboro.Tutorial
{
	/// <summary>
	/// Each request builds a one-field packet, sends it, and on success maps parts of the reply
	/// into typed objects before calling back; the callback also runs on failure, with nulls.
	/// </summary>
	public static class TutorialService
	{
		/// <summary>
		/// On success rewardList is never null (empty when REWARD_LIST is absent) while curProgress
		/// may be; on failure both are null.
		/// </summary>
		public delegate void OnBeginTutorial(MaldivesResult result, List<GameItemReward> rewardList, TutorialProgress curProgress);
		/// <summary>
		/// progress is null on failure and also when TUTORIAL_LIST is absent.
		/// </summary>
		public delegate void OnEndTutorial(MaldivesResult result, List<TutorialProgress> progress);
		public delegate void OnIndicator(MaldivesResult result, List<IndicatorList> clearList, IndicatorProgress curIndicatorState);

		public static void BeginTutorial(int tutorialId, OnBeginTutorial callback)
		{
			JsonData packet = new JsonData();
			packet["TUTORIAL_ID"] = tutorialId;
			TutorialService.Send("Tutorial/BeginTutorial", packet, (MaldivesResult result, JsonData ack) =>
			{
				List<GameItemReward> rewards = null;
				TutorialProgress progress = null;
				if (result.isSuccess)
				{
					rewards = TutorialService.Read<List<GameItemReward>>(ack, "REWARD_LIST") ?? new List<GameItemReward>();
					// Rewards are applied and the profile refreshed from the reply before the
					// callback runs, so the callback sees updated player data.
					RewardService.ApplyReward(rewards);
					progress = TutorialService.Read<TutorialProgress>(ack, "TUTORIAL_PROGRESS");
					PCDataManager.instance.RefreshProfile(ack);
				}
				if (callback != null) callback(result, rewards, progress);
			});
		}

		public static void EndTutorial(int tutorialId, OnEndTutorial callback)
		{
			JsonData packet = new JsonData();
			packet["TUTORIAL_ID"] = tutorialId;
			TutorialService.Send("Tutorial/EndTutorial", packet, (MaldivesResult result, JsonData ack) =>
			{
				List<TutorialProgress> progress = null;
				if (result.isSuccess)
				{
					// Unlike BeginTutorial, there is no empty-list fallback here.
					progress = TutorialService.Read<List<TutorialProgress>>(ack, "TUTORIAL_LIST");
					PCDataManager.instance.RefreshProfile(ack);
				}
				if (callback != null) callback(result, progress);
			});
		}

		public static void SetIndicator(int indicatorId, OnIndicator callback)
		{
			TutorialService.SendIndicator("Tutorial/SetIndicator", indicatorId, callback);
		}

		public static void StartIndicator(int indicatorId, OnIndicator callback)
		{
			TutorialService.SendIndicator("Tutorial/StartIndicator", indicatorId, callback);
		}

		public static void EndIndicator(int indicatorId, OnIndicator callback)
		{
			TutorialService.SendIndicator("Tutorial/EndIndicator", indicatorId, callback);
		}

		/// <summary>
		/// Shared by the three indicator requests, which differ only in url; unlike the tutorial
		/// requests it does not refresh the profile.
		/// </summary>
		private static void SendIndicator(string url, int indicatorId, OnIndicator callback)
		{
			JsonData packet = new JsonData();
			packet["INDICATOR_ID"] = indicatorId;
			TutorialService.Send(url, packet, (MaldivesResult result, JsonData ack) =>
			{
				List<IndicatorList> cleared = null;
				IndicatorProgress state = null;
				if (result.isSuccess)
				{
					cleared = TutorialService.Read<List<IndicatorList>>(ack, "INDICATOR_LIST") ?? new List<IndicatorList>();
					state = TutorialService.Read<IndicatorProgress>(ack, "CURRENT_INDICATOR_STATE");
				}
				if (callback != null) callback(result, cleared, state);
			});
		}

		private static void Send(string url, JsonData packet, Action<MaldivesResult, JsonData> answer)
		{
			// Adapts the three-argument listener to the two-argument answer, dropping the echoed
			// request.
			MaldivesUnityController.Instance.SendPacket(url, packet, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
			{
				answer(result, ack);
			}));
		}

		/// <summary>
		/// Returns null for a missing or null key, otherwise turns the node back into JSON text and
		/// maps that into T; the class constraint is what allows returning null.
		/// </summary>
		private static T Read<T>(JsonData ack, string key) where T : class
		{
			// ContainsKey is checked first so the indexer is read only for keys that exist.
			if (!ack.ContainsKey(key) || ack[key] == null)
			{
				return null;
			}
			return JsonMapper.ToObject<T>(ack[key].ToJson());
		}
	}
}
