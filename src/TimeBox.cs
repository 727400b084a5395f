/*
 * The lobby's reward boxes: the boxes won in fights opening over time and the winning-reward box
 * filled by wins. Enter asks the server for the player's boxes (TimeBoxService) and shows them on the
 * winning-reward gauge and the slots (slot i shows the i-th of the player's slots: its box and the time
 * left, or that it is ready). A touched slot's box opens in the RewardPopup: a ready box opens, one still
 * opening opens now for cash or, an ad box, for an ad; what it held is shown in the box-open popup. The background of the league screens is the player's tier's
 * (GetTierData: the highest tier whose trophies the player's trophies reach), and the winning-reward
 * box is the one that tier gives (GetWinningBoxData).
 */
using System.Collections.Generic;
using UnityEngine;
using MaldivesUnity;
using MaldivesUnity.Util;
using Champion.UI;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Box;
using Marlboro.MatchRound;
using Marlboro.UserData;
using Marlboro.Xml;

public class TimeBox : MonoBehaviour
{
	[SerializeField]
	private UIWinningReward winningReward;

	[SerializeField]
	private List<GameObject> slots = new List<GameObject>();

	[SerializeField]
	private List<UILabel> slotLabels = new List<UILabel>();

	[SerializeField]
	private List<UITexture> slotBoxTextures = new List<UITexture>();

	void Awake()
	{
		if (winningReward == null)
		{
			winningReward = GetComponentInChildren<UIWinningReward>(true);
		}

		for (int i = 0; i < slots.Count; ++i)
		{
			int index = i;
			UIEventListener.Get(slots[i]).onClick = go => OnClickSlot(index);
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
			UpdateTimeBoxInfo();
		});

		CancelInvoke("UpdateTimeBoxInfo");
		InvokeRepeating("UpdateTimeBoxInfo", 1f, 1f);
	}

	private PlayerTimeBox.TimeBoxData GetSlotBox(int index)
	{
		if (TimeBoxService.TimeBoxData == null)
		{
			return null;
		}
		List<PlayerTimeBox.TimeBoxData> list = TimeBoxService.TimeBoxData.GetTimeBoxList();
		return (index < list.Count) ? list[index] : null;
	}

	/// <summary>
	/// The slots shown as the boxes are now (also the UIManager's notice after a time cut).
	/// </summary>
	public void UpdateTimeBoxInfo()
	{
		for (int i = 0; i < slots.Count; ++i)
		{
			PlayerTimeBox.TimeBoxData box = GetSlotBox(i);
			BoxData boxData = (box != null && !box.isEmpty) ? BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(box.box_id) : null;
			string text;
			if (boxData == null)
			{
				text = StringTable.Instance.GetItem("Scene_MainMatch_TimeBoxSlot_Empty");
			}
			else if (box.isReady)
			{
				text = StringTable.Instance.GetItem("Scene_MainMatch_TimeBoxSlot_TimeExpired");
			}
			else
			{
				text = CommonUtil.GetRemainTime(box.box_time).ToString(2);
			}

			if (i < slotLabels.Count)
			{
				slotLabels[i].text = text;
			}
			if (i < slotBoxTextures.Count)
			{
				slotBoxTextures[i].gameObject.SetActive(boxData != null);
				if (boxData != null)
				{
					slotBoxTextures[i].SetTexture(boxData.BoxImage);
				}
			}
		}
	}

	private void OnClickSlot(int index)
	{
		PlayerTimeBox.TimeBoxData box = GetSlotBox(index);
		BoxData boxData = (box != null && !box.isEmpty) ? BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(box.box_id) : null;
		if (boxData == null)
		{
			return;
		}

		int slotId = box.slot_id;
		string title = StringTable.Instance.GetItem(boxData.BoxName);
		if (box.isReady)
		{
			UIPopupShortcut.ShowRewardBoxPopup(title, false, 0, boxData, () => TimeBoxService.RequestBoxOpen(slotId, OnBoxOpenResult), null, null, slotId);
			return;
		}

		UIPopupActivity.OnClickAction onAd = null;
		if (TimeBoxService.IsAdBox(slotId))
		{
			onAd = () => TimeBoxService.RequestAdBoxOpen(slotId, OnBoxOpenResult);
		}
		UIPopupShortcut.ShowRewardBoxPopup(title, true, TimeBoxService.GetOpenPrice(box), boxData, null, () => TimeBoxService.RequestBoxOpenNow(slotId, OnBoxOpenResult), onAd, slotId);
	}

	private void OnBoxOpenResult(MaldivesResult result, PlayerTimeBox timeBox, Intent it)
	{
		if (!result.isSuccess)
		{
			UIPopupShortcut.CreateServerRequestFailed(result);
			return;
		}

		UIPopupUtil.ShowBoxOpenPopup((int)it["BOX_ID"], it["REWARD_LIST"] as List<GameItemReward>);
		UpdateTimeBoxInfo();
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
