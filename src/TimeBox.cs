/*
 * The lobby's reward boxes: the boxes won in fights opening over time and the winning-reward box
 * filled by wins. Enter asks the server for the player's boxes (TimeBoxService) and shows them on the
 * winning-reward gauge. The background of the league screens is the player's tier's
 * (GetTierData: the highest tier whose trophies the player's trophies reach), and the winning-reward
 * box is the one that tier gives (GetWinningBoxData).
 */
using System.Collections.Generic;
using UnityEngine;
using MaldivesUnity;
using Marlboro.Box;
using Marlboro.MatchRound;
using Marlboro.UserData;
using Marlboro.Xml;

public class TimeBox : MonoBehaviour
{
	[SerializeField]
	private UIWinningReward winningReward;

	void Awake()
	{
		if (winningReward == null)
		{
			winningReward = GetComponentInChildren<UIWinningReward>(true);
		}
	}

	/// <summary>
	/// The lobby is shown: the boxes are asked for again and shown.
	/// </summary>
	public void Enter()
	{
		TimeBoxService.RequestTimeBoxInfo((MaldivesResult result, PlayerTimeBox data) =>
		{
			if (winningReward != null)
			{
				winningReward.OnResultTimeBoxInfo(result, data);
			}
		});
	}

	/// <summary>
	/// The tier the player's trophies reach: the one with the most trophies not above the player's;
	/// null without tiers.
	/// </summary>
	public static TierData GetTierData()
	{
		List<TierData> tiers = TierTable.Instance.TierList;
		if (tiers == null || tiers.Count == 0)
		{
			return null;
		}

		long trophies = MonoSingleton<PCDataManager>.instance.LeaderScore;
		TierData reached = null;
		for (int i = 0; i < tiers.Count; ++i)
		{
			TierData tier = tiers[i];
			if (tier == null || tier.TierTrophy > trophies)
			{
				continue;
			}

			if (reached == null || tier.TierTrophy > reached.TierTrophy)
			{
				reached = tier;
			}
		}

		if (reached == null)
		{
			// Below the first tier's trophies the player is in the first tier.
			for (int i = 0; i < tiers.Count; ++i)
			{
				if (tiers[i] != null && (reached == null || tiers[i].TierTrophy < reached.TierTrophy))
				{
					reached = tiers[i];
				}
			}
		}

		return reached;
	}

	/// <summary>
	/// The box the winning reward gives at the player's tier; null without one.
	/// </summary>
	public static BoxData GetWinningBoxData()
	{
		TierData tier = GetTierData();
		if (tier == null)
		{
			return null;
		}

		return BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(tier.WinningBoxID);
	}
}
