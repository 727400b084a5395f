/*
 * Builds and runs the league ranking tab: on first entry it reads the current division ranking
 * from the league manager, fills the banner labels and reward, and binds a recycling scroll list
 * whose rows are flagged as challengeable or protected. Row clicks come back here, either to open
 * a member's profile or to start a ranker match through the service. The failure result of that
 * call decides which row button gets disabled, which local protection time gets adjusted and which
 * popup is shown. A separate flow checks the daily purchase limit, asks for confirmation, then
 * buys extra match points and refreshes the point label.
 */
using Champion.Skill;
using Champion.UI;
using Marlboro;
using Marlboro.Clan;
using Marlboro.Constants;
using Marlboro.DivisionLeague;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Evdebex.Skill;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using System;
using System.Collections.Generic;
using UnityEngine;
public class UIChampionRankingTab : UITabPanel
{
	[SerializeField]
	private UILabel leagueInfoLabel;

	[SerializeField]
	private UIRecyclingScrollView scrollView;

	[SerializeField]
	private UILabel leagueGrade;

	[SerializeField]
	private UITexture rewardTexture;

	[SerializeField]
	private UILabel rewardLabel;

	[SerializeField]
	private GameObject TopUI;

	[SerializeField]
	private GameObject noLeagueInfoUI;

	[SerializeField]
	private GameObject _rankerMatch;

	[SerializeField]
	private UILabel _rankerMatchTitle;

	[SerializeField]
	private UILabel _rankerMatchDailyTitle;

	[SerializeField]
	private UILabel _rankerMatchPoint;

	[SerializeField]
	private GameObject _rootPopup;

	private string cachedInfoString = string.Empty;

	/// <summary>
	/// Taken from the league manager on first entry and read by row binding, scrolling and the
	/// match result handlers; its indexer is zero-based while ranks are one-based.
	/// </summary>
	private DivisionRanking CurRanking;

	/// <summary>
	/// Filled each time the scroll view binds a row; OnCreateCompleted forwards to every component
	/// in it.
	/// </summary>
	private List<UIChampionLeagueListItem> cachedList = new List<UIChampionLeagueListItem>();

	/// <summary>
	/// Set when the bound row's member index equals the local player's, so OnEnable can refresh
	/// that row alone.
	/// </summary>
	private UIChampionLeagueListItem myRankListItem;

	/// <summary>
	/// Stays false when there is no ranking, so the next entry tries again; once true, OnEnterPanel
	/// does nothing.
	/// </summary>
	private bool isCreatedList;

	/// <summary>
	/// Comes from the SELECT_INDEX intent value and picks the row GetScrollIndex scrolls to.
	/// </summary>
	private int? selectMemberIdx;

	private void OnEnable()
	{
		if (myRankListItem != null)
		{
			myRankListItem.RefreshReply();
		}
	}

	protected override void OnEnterPanel(Intent intent)
	{
		if (!isCreatedList)
		{
			if (intent.Contains("SELECT_INDEX"))
			{
				// The cast unboxes, so the intent must hold a boxed int here or it throws.
				selectMemberIdx = (int)intent["SELECT_INDEX"];
			}
			CurRanking = MonoSingleton<DivisionLeagueManager>.instance.curRanking;
			// With no ranking the no-league view is shown and the match section hidden, and the
			// method returns before the list is marked as created.
			if (CurRanking == null || CurRanking.Count == 0)
			{
				SetLeagueInfo(false);
				return;
			}
			List<RewardItem> rewardItem = BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem((int)Constants.CurWeekIdx, CurRanking.MyData.DIVISION);
			SetLeagueInfo(true);
			// Upper bound of the challengeable ranks, kept at rank 1 or lower in the list: MyRank
			// 3 with a range of 5 gives -2, which becomes 1.
			int rankerMatchMaxUp = CurRanking.MyRank - (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.RankerMatch_Range_Up);
			rankerMatchMaxUp = ((rankerMatchMaxUp <= 0) ? 1 : rankerMatchMaxUp);
			int rankerMatchMaxDown = CurRanking.MyRank + (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.RankerMatch_Range_Down);
			// Lower bound, capped at the list size: MyRank 3 with a range of 5 in a 6-player list
			// gives 8, which becomes 6.
			rankerMatchMaxDown = ((rankerMatchMaxDown <= CurRanking.Count) ? rankerMatchMaxDown : CurRanking.Count);
			// The callback runs for each row the scroll view binds, with a zero-based index; the
			// displayed rank is index + 1.
			scrollView.Initialization(CurRanking.Count, delegate(UIRecyclingListItem item, int index)
			{
				if (item != null && item.target != null)
				{
					UIChampionLeagueListItem component = item.target.GetComponent<UIChampionLeagueListItem>();
					TCRankingProfile tCRankingProfile = DivisionLeagueManager.TranslateRankingProfile(index + 1, CurRanking[index]);
					bool flag = false;
					bool flag2 = false;
					// A row is challengeable only if it is not the player's own rank and lies
					// between the two bounds, both inclusive.
					if (CurRanking.MyRank != tCRankingProfile.Rank && rankerMatchMaxUp <= tCRankingProfile.Rank && tCRankingProfile.Rank <= rankerMatchMaxDown)
					{
						flag = true;
						// A challengeable row counts as protected while now is within the
						// protection minutes after its last session time, before its super
						// protection expiry, or if the revenge manager reports it was attacked
						// today.
						if (DateTime.UtcNow < CurRanking[index].LastSessionUpdateTime.AddMinutes((double)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RankerMatch_Protection_Time]) || DateTime.UtcNow < CurRanking[index].ExpireSuperProtect || MonoSingleton<RevengeMatchManager>.instance.isTodayAttacked(CurRanking[index].MEMBER_IDX))
						{
							flag2 = true;
						}
					}
					component.InitListItem(tCRankingProfile, this, scrollView, flag, flag2, index);
					if (tCRankingProfile.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
					{
						myRankListItem = component;
					}
					else if (myRankListItem == component)
					{
						myRankListItem = null;
					}
					cachedList.Add(component);
				}
			});
			string arg = string.Format("Common_ChampionGradeLevel_{0}", CurRanking.MyData.DIVISION);
			// Two lines: the period guide text, then the remaining season time formatted into the
			// value string.
			leagueInfoLabel.text = string.Format("{0}\n{1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ChampionLeagueRank_Period_Guide"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ChampionLeagueRank_Period_Value", GetRemainTimeString()));
			leagueGrade.text = string.Format("{0}{1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ChampionLeagueRank_BannerTitle_Grade", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(arg)), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ChampionLeagueRank_BannerMyRank", CurRanking.MyRank));
			// The guide string receives the upper and lower rank bounds as its first and second
			// arguments.
			_rankerMatchTitle.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ChampionLeagueRank_RankerMatch_MatchGuide"), rankerMatchMaxUp, rankerMatchMaxDown);
			InitRankMatchUI();
			if (rewardItem != null && rewardItem.Count > 0)
			{
				rewardTexture.Set(rewardItem[0]);
				rewardLabel.text = MarlboroExtension.GetRewardText(rewardItem[0], true);
			}
			// The second argument is float.MaxValue; after the scroll finishes the view is pulled
			// back within its bounds at once.
			scrollView.AutoScroll(GetScrollIndex(), 3.40282347E+38f, delegate
			{
				scrollView.RestrictWithinBounds(instant: true);
			});
			// Every child UIPanel is refreshed after the rows and labels change.
			UIPanel[] componentsInChildren = GetComponentsInChildren<UIPanel>();
			foreach (UIPanel uIPanel in componentsInChildren)
			{
				uIPanel.Refresh();
			}
			isCreatedList = true;
		}
	}

	protected void InitRankMatchUI()
	{
		_rankerMatchDailyTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ChampionLeagueRank_RankerMatch_MatchCountGuide");
		_rankerMatchPoint.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ChampionLeagueRank_RankerMatch_MatchCountValue"), MonoSingleton<PCDataManager>.instance.RankerMatchPoint);
	}

	protected override void OnCreateCompleted()
	{
		for (int i = 0; i < cachedList.Count; i++)
		{
			cachedList[i].OnCreateCompleted();
		}
	}

	/// <summary>
	/// Opens the shared league help popup on tab 0; OnRankClick opens the same popup on tab 1.
	/// </summary>
	public void OnRewardClick(GameObject target)
	{
		Intent intent = new Intent();
		intent["SELECT_TAB_INDEX"] = 0;
		intent["IS_CLAN_HELP_POPUP"] = false;
		UIPopupUtil.ShowPopup("LeagueHelpPopup", intent);
	}

	public void OnRankClick()
	{
		Intent intent = new Intent();
		intent["SELECT_TAB_INDEX"] = 1;
		intent["IS_CLAN_HELP_POPUP"] = false;
		UIPopupUtil.ShowPopup("LeagueHelpPopup", intent);
	}

	private void SetLeagueInfo(bool isLeagueExist)
	{
		TopUI.SetActive(isLeagueExist);
		noLeagueInfoUI.SetActive(!isLeagueExist);
		_rankerMatch.SetActive(isLeagueExist);
	}

	/// <summary>
	/// Static, so the remaining season time can be formatted without an instance; the info label
	/// above uses it.
	/// </summary>
	public static string GetRemainTimeString()
	{
		TimeSpan nextRankingRemainTime = MonoSingleton<DivisionLeagueManager>.instance.NextRankingRemainTime;
		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRemainTimeString(nextRankingRemainTime);
	}

	protected override void OnLeavePanel()
	{
	}

	protected override void OnClose()
	{
	}

	public void OnUserClick(long memberIdx)
	{
		// A click is ignored while the list still has momentum or the panel manager is bringing a
		// panel, so a drag is not taken as a tap.
		if (scrollView != null && scrollView.currentMomentum.Equals(Vector3.zero) && !MonoSingleton<UIPanelManager>.instance.isBringing)
		{
			UIPanelManager.ShowProfilePanel(memberIdx);
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
		}
	}

	public void OnRankerMatchClick(UIChampionLeagueListItem listItem)
	{
		// Same guard as OnUserClick; a click on the player's own row is also ignored.
		if (scrollView == null || !scrollView.currentMomentum.Equals(Vector3.zero) || MonoSingleton<UIPanelManager>.instance.isBringing)
		{
			return;
		}
		if (MonoSingleton<PCDataManager>.instance.MEMBER_IDX == listItem.rankData.MemberIdx)
		{
			return;
		}
		// Asks the server to pick the member as an opponent; the callback handles both success and
		// the known failure codes.
		RankerMatchService.PickUser(listItem.rankData.MemberIdx, delegate(MaldivesResult result, PcCharacterData enemy, List<SkillItem> enemySkills, List<SkillSlotItem> enemySlots, List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_skill_slot)
		{
			if (result.isSuccess)
			{
				// Without an enemy object nothing happens on success and the popup stays open.
				if (GameManager.enemy == null)
				{
					return;
				}
				// The enemy's equipment and skills are copied onto the enemy object before the NPC
				// is selected and the game switches to the ranker match wait mode.
				MonoSingleton<GameManager>.instance.searchedData = enemy;
				enemy.RefreshEquipData(GameManager.enemy);
				GameManager.enemy.skillSystem.SetSkills(SkillGroup.Default, enemy.skills);
				MonoSingleton<Npc>.instance.SelectNpc(enemy);
				MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.RankerMatchWaitMode);
				if (CurRanking != null)
				{
					DivisionRankingProfileData divisionRankingProfileData = CurRanking.Get(listItem.rankData.MemberIdx);
					if (divisionRankingProfileData != null && !MarlboroExtension.IsLogout(divisionRankingProfileData.LastSessionUpdateTime))
					{
						// Moves the last session time back by the protection minutes, so the
						// protection-time check made when rows are bound no longer holds; skipped
						// when the member counts as logged out.
						divisionRankingProfileData.LastSessionUpdateTime = DateTime.UtcNow.AddMinutes(-1.0 * (double)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RankerMatch_Protection_Time]);
					}
				}
				MonoSingleton<UIPopupManager>.instance.ClosePopup();
			}
			else
			{
				if (result.errorCode == 30005)
				{
					// This code, and several below, disable the row's button through SendMessage,
					// which reaches every component on the row.
					listItem.SendMessage("RankerMatchButtonDisabled", true);
					if (CurRanking != null)
					{
						DivisionRankingProfileData profileData = CurRanking.Get(listItem.rankData.MemberIdx);
						if (profileData != null)
						{
							// Sets the last session time to now; with 10 protection minutes the
							// row-binding check then treats the member as protected for 10 minutes.
							profileData.LastSessionUpdateTime = DateTime.UtcNow;
						}
					}
					UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
				}
				else if (result.errorCode == 90003)
				{
					listItem.SendMessage("RankerMatchButtonDisabled", true);
					if (CurRanking != null)
					{
						CurRanking.Get(listItem.rankData.MemberIdx);
					}
					UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
				}
				else if (result.errorCode == 30008)
				{
					listItem.SendMessage("RankerMatchButtonDisabled", true);
					UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
				}
				else if (result.errorCode == 30006)
				{
					// This code shows the popup but leaves the row button enabled.
					UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
				}
				else if (result.errorCode == 30009)
				{
					listItem.SendMessage("RankerMatchButtonDisabled", true);
					UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
				}
				else if (result.errorCode == 90004)
				{
					listItem.SendMessage("RankerMatchButtonDisabled", true);
					string item = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SuperShielderGuide_Title");
					string item2 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SuperShielderGuide_Desc");
					// This code shows the super shield guide with its image instead of the match
					// popup.
					UIPopupUtil.ShowImagePopup(item, item2, ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Battleshield");
				}
				else
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
				}
				// Every failure path asks the league manager for this member's profile data again;
				// the callback here does nothing.
				MonoSingleton<DivisionLeagueManager>.instance.GetDivisionRankingProfileData(listItem.rankData.MemberIdx, delegate
				{
				});
			}
		});
	}

	private int GetScrollIndex()
	{
		// Ranks are one-based and scroll indexes zero-based, so MyRank 7 scrolls to index 6.
		if (!selectMemberIdx.HasValue)
		{
			return CurRanking.MyRank - 1;
		}
		DivisionRankingProfileData divisionRankingProfileData = null;
		if (selectMemberIdx.HasValue)
		{
			divisionRankingProfileData = CurRanking.Get(selectMemberIdx.Value);
		}
		if (divisionRankingProfileData != null)
		{
			return divisionRankingProfileData.Tierrank - 1;
		}
		// A selected member who is not in the ranking falls back to the player's own row.
		return CurRanking.MyRank - 1;
	}

	private void SetLeagueInfo()
	{
		DivisionRankingProfileData divisionRankingItem = MonoSingleton<DivisionLeagueManager>.instance.curRanking.MyData;
	}

	public void OnPurchaseRankMatchPoint()
	{
		// Once today's use count reaches the configured maximum, only a popup naming that maximum
		// is shown.
		if (MonoSingleton<PCDataManager>.instance.RankerMatchUseCount >= BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetRankerMatchPointUseMax())
		{
			UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RankerMatchChanceRechargeImpossible_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_RankerMatchChanceRechargeImpossible_Desc", BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetRankerMatchPointUseMax()));
		}
		else
		{
			int rankerMatchChargeProductID = BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetRankerMatchChargeProductID();
			ShopItemData shopItemData = BaseTable<int, ShopItemData, ShopItemContainer, ShopItemTable>.Instance.Get(rankerMatchChargeProductID);
			Intent intent = new Intent();
			intent.AddIntentData("ReaffirmedType", eReaffirmedType.RankMatchPointCharge);
			// A price type of "C" is shown as gold; any other value is shown as black gold.
			intent.AddIntentData("ResourceType", (shopItemData.priceType == "C") ? eResourceType.GOLD : eResourceType.BLACK_GOLD);
			intent.AddIntentData("PRODUCT_ID", rankerMatchChargeProductID);
			// The confirmation popup calls RequestPurchaseRankPoint when the player accepts.
			intent.AddIntentData("ON_OK", new UIPopupActivity.OnClickAction(RequestPurchaseRankPoint));
			UIPopupUtil.ShowPopup("CommonReaffirmedPopup", intent);
		}
	}

	private void RequestPurchaseRankPoint()
	{
		int rankerMatchChargeProductID = BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetRankerMatchChargeProductID();
		ShopItemData productData = BaseTable<int, ShopItemData, ShopItemContainer, ShopItemTable>.Instance.Get(rankerMatchChargeProductID);
		InAppItemData itemData = BaseTable<KeyValuePair<string, int>, InAppItemData, InAppItemContainer, InAppItemTable>.Instance.GetItemData(rankerMatchChargeProductID.ToString());
		// The purchase only goes ahead when the item manager's CheckBuyItem returns true.
		if (MonoSingleton<GameItemManager>.instance.CheckBuyItem(rankerMatchChargeProductID))
		{
			PurchaseRankPoint();
		}
	}

	private void OnChangeInappShop()
	{
		MonoSingleton<UIPopupManager>.instance.ClosePopup();
	}

	private void PurchaseRankPoint()
	{
		int rankerMatchChargeProductID = BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetRankerMatchChargeProductID();
		ShopItemData itemData = BaseTable<int, ShopItemData, ShopItemContainer, ShopItemTable>.Instance.Get(rankerMatchChargeProductID);
		// Buys the configured charge product through the game shop; nothing is done here when the
		// result fails.
		MaldivesBase<MaldivesUnity.MaldivesGameShop>.Instance.PurchaseGameShopProduct(rankerMatchChargeProductID, delegate(MaldivesResult result, InventoryItem purchaseItem, long? resultblackGold, ClanExpChangeInfo clanExpInfo)
		{
			if (result.isSuccess)
			{
				AchievementManager.OnRefreshItem();
				AchievementManager.OnAlways();
				// On success achievements are refreshed, then the point label is rebuilt from the
				// player data and a popup shows the product's item count.
				InitRankMatchUI();
				UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RankerMatchChanceRechargeEnd_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_RankerMatchChanceRechargeEnd_Desc", itemData.itemCount));
			}
		});
	}
}
