/*
 * Claims an extra-income reward from the server and hands the caller the claimed price data and
 * the time the next claim opens. On success the reply's reward is applied unless its type is "C"
 * or "G". The profile and play log are then refreshed from the reply before the optional callback
 * runs.
 */
using System;
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using Marlboro;
using Marlboro.ExtraIncome;
using Marlboro.Rewards;

public class ExtraIncomeService
{
	public delegate void OnExtraIncomeReward (MaldivesResult result, ExtraIncomePriceData currentReward, DateTime nextRewardTime);

	public static void RequestExtraIncomeReward(OnExtraIncomeReward result)
	{
		MaldivesWWW.ResultListener listener = new MaldivesWWW.ResultListener( (download_result, req, ack) =>
   		{
			GameItemReward reward = null;
			ExtraIncomePriceData rewardData = null;
			// DateTime.MaxValue is what the caller receives as the next reward time when the
			// request fails.
			DateTime nextTime = System.DateTime.MaxValue;
			
			if( download_result.isSuccess )
			{
				rewardData = JsonMapper.ToObject<ExtraIncomePriceData>(ack["REWARD_DATA"].ToJson());
	
				reward = JsonMapper.ToObject<GameItemReward>(ack["REWARD_RESULT"].ToJson());
                
                // Rewards whose TYPE is "C" or "G" are skipped here; every other type goes to
                // ApplyReward.
                if ((reward as RewardItem).TYPE != "C" && (reward as RewardItem).TYPE != "G")
                {
                    RewardService.ApplyReward(reward);
                }
                
                // The second argument is false here, unlike the true passed by the other reward
                // paths.
                PCDataManager.instance.RefreshProfile(ack, false);
                
                PlayLogManager.instance.RefreshPlayLog(ack);
                
                // NEXT_REWARD_TIME is read as a tick count, in 100-nanosecond units, which is what
                // the DateTime(long) constructor takes.
                nextTime = new DateTime( (long)ack["NEXT_REWARD_TIME"] );
            }

            if(result != null)
                result(download_result, rewardData, nextTime);
			
		});
	
		MaldivesUnityController.Instance.SendPacket("ExtraIncome/RequestExtraIncomeReward", new JsonData(), listener);
	}

	
}
