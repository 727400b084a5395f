/*
 * Drives a promoter match panel that reads the shared PromoterMatchManager state and match table
 * rows to set the entry button, show toggle, condition, reward and countdown, and turns clicks
 * into a match start. Refresh redraws everything and runs on Awake, on every manager StateChanged
 * event and when the countdown finishes. A poster click needs opponent data, and if it is not
 * there yet the panel waits for OpponentChanged and retries. Playing either starts at once or,
 * when the manager reports the player as not eligible, first offers a paid forced entry; a
 * successful start loads the opponent into the game and switches to the fight scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Vip;
using Marlboro.PromoterMatch;

namespace Champion.UI
{		
	public class UIPromoterMatch : MonoBehaviour, IResponse
	{
		[SerializeField]
		private UICustomButton targetButton;
		[SerializeField]
		private UIToggle toggleShow;
		[SerializeField]
		private UIRemainTime remainTime;
		
		[Header("Condition")]
		[SerializeField]
		private UILabelHelper condition;
		[SerializeField]
		private UITexture conditionIcon;

		[Header("Reward")]
		[SerializeField]
		private UILabelHelper rewardValue;
		[SerializeField]
		private UITexture rewardTextureIcon;

		/// <summary>
		/// Re-read from the manager on each access, so it follows the current match; SetUI treats
		/// null as nothing to show.
		/// </summary>
		private PromoterMatchInfo matchInfo { get { return MonoSingleton<PromoterMatchManager>.instance.matchInfo; } }

		public void Refresh()
		{
			if (toggleShow != null)
				toggleShow.value = CheckShow();

			UpdateButtonState();
			SetUI();
		}

		private void UpdateButtonState()
		{
			if (targetButton == null)
				return;

			// The button is enabled only once the promoter match is complete; otherwise it gets a
			// disabled state carrying a localized message, the not-yet text when the feature is
			// unlocked and the not-a-member text when it is locked.
			bool state = MonoSingleton<PromoterMatchManager>.instance.isPromoterComplete;
			if (state)			
				targetButton.isEnabled = true;			
			else
			{
				string stringId = MonoSingleton<PromoterMatchManager>.instance.Unlocked ? "FeedbackToast_PromoterMatchNotYet" : "FeedbackToast_NotPromoterMatchMember";
				string disableMessage = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(stringId);
				targetButton.SetDisable(disableMessage);
			}
		}

		/// <summary>
		/// On only while the manager state is Completed and MatchLimitTime has not passed; once it
		/// passes, the countdown's Finished event comes back here through Refresh and turns the
		/// toggle off.
		/// </summary>
		private bool CheckShow()
		{
			if (MonoSingleton<PromoterMatchManager>.instance.State != MatchState.Completed)
				return false;

			return !MaldivesUnity.Util.CommonUtil.IsExpired(matchInfo.MatchLimitTime);
		}

		private void Awake()
		{
			if (remainTime != null)
				remainTime.Finished += OnMatchLimitExpired;

			// Draws once for the current state, then again on every later StateChanged; OnDestroy
			// undoes both subscriptions.
			Refresh();
			MonoSingleton<PromoterMatchManager>.instance.StateChanged += Refresh;
		}

		private void OnDestroy()
		{
			if (remainTime != null)
				remainTime.Finished -= OnMatchLimitExpired;

			// A wait for opponent data that no longer ends in OnOpponentChanged ends here.
			if (UIWaitResponse.available)
				UIWaitResponse.instance.Remove(this);

			// Unsubscribing is skipped when the manager singleton is no longer available.
			if (!MonoSingleton<PromoterMatchManager>.available)
				return;

			MonoSingleton<PromoterMatchManager>.instance.StateChanged -= Refresh;
			// Also drops an OpponentChanged handler that OnClickPosterImage left pending if the
			// panel goes away before data arrives.
			MonoSingleton<PromoterMatchManager>.instance.OpponentChanged -= OnOpponentChanged;
		}

		/// <summary>
		/// One-shot handler: it ends the wait and unsubscribes itself, then reopens the poster flow
		/// only if data arrived; if OpponentData is still null nothing more happens and the user
		/// must click again.
		/// </summary>
		private void OnOpponentChanged()
		{
			UIWaitResponse.instance.Remove(this);

			MonoSingleton<PromoterMatchManager>.instance.OpponentChanged -= OnOpponentChanged;
			if (MonoSingleton<PromoterMatchManager>.instance.OpponentData != null)
				OnClickPosterImage();
		}

		public void OnClickPosterImage()
		{
			var opponentData = MonoSingleton<PromoterMatchManager>.instance.OpponentData;
			if (opponentData == null)
			{
				// No opponent yet, so a wait state owned by this panel is shown and the click is
				// retried from OnOpponentChanged.
				UIWaitResponse.instance.Add(this, false);
				MonoSingleton<PromoterMatchManager>.instance.OpponentChanged += OnOpponentChanged;
				return;
			}

			BuildOpponentData();

			// The popup's play button calls back into OnClickPlay.
			var intent = UIPromoterMatchPopup.Create(OnClickPlay);
			UIPopupUtil.ShowPopup("PromoterMatchPopup", intent, true);
		}

		public void OnClickPlay()
		{
			var data = Marlboro.Xml.BaseTable<int, PromoterMatchData, PromoterMatchContainer, PromoterMatchTable>.Instance.GetPromoterMatchData(matchInfo.MatchId);
			if (data == null)
				return;

			// Eligibility comes from the manager's CheckPlayable, not from this class's
			// CheckPlayable(PromoterMatchData).
			bool playable = MonoSingleton<PromoterMatchManager>.instance.CheckPlayable();
			if (!playable)
			{
				// 참가 조건 미달
				string title = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_PromoterMatch_ForceEntry_Title");
				string desc = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_PromoterMatch_ForceEntry_Desc");
				string confirmLabel = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_PromoterMatch_Btn_Play");
				
				// The forced entry cost comes from the match row, with PassFee_Kind naming the
				// resource and PassFee_Value the amount; confirming goes to OnClickForceEntry.
				string resourceKind = data.PassFee_Kind;
				string costValue = data.PassFee_Value.ToString();
				UIPopupUtil.ShowCommonCostPopup(title, desc, costValue, resourceKind, confirmLabel, OnClickForceEntry, true, null);

				return;
			}

			PromoterMatchService.RequestMatchStart(OnStartResult);
		}

		public void OnClickForceEntry()
		{
			var data = Marlboro.Xml.BaseTable<int, PromoterMatchData, PromoterMatchContainer, PromoterMatchTable>.Instance.GetPromoterMatchData(matchInfo.MatchId);
			if (data == null)
				return;

			// The start request is sent only from the callback given to CheckHardCurrency for the
			// PassFee_Value amount.
			ResourceShortage.CheckHardCurrency(data.PassFee_Value, ()
				=> {
					PromoterMatchService.RequestMatchStart(OnStartResult);
				});
		}

		/// <summary>
		/// On success BuildOpponentData runs again before the match type and scene are set, so the
		/// enemy and searchedData reflect OpponentData at that moment; OnFight goes to the current
		/// game mode with DontRequireReceiver, so a mode lacking that method raises no error. Any
		/// failure shows the shared server-failure popup.
		/// </summary>
		protected virtual void OnStartResult(MaldivesUnity.MaldivesResult result)
		{
			if (result.isSuccess)
			{
				BuildOpponentData();

				MonoSingleton<GameManager>.instance.SetMatchType(Marlboro.MatchRound.MatchType.PromoterMatch);
				MonoSingleton<GameManager>.instance.Goto(SceneManagement.GameSceneType.PromoterMatchFightMode);
				MonoSingleton<GameModeManager>.instance.curGameMode.SendMessage("OnFight", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result, null);
			}
		}

		private void SetUI()
		{
			if (matchInfo == null)
				return;

			var matchData = Marlboro.Xml.BaseTable<int, PromoterMatchData, PromoterMatchContainer, PromoterMatchTable>.Instance.GetPromoterMatchData(matchInfo.MatchId);
			if (matchData == null)
				return;

			UpdateCondition(matchData);
			UpdateReward(matchData);

			// The countdown runs to MatchLimitTime only after the promoter match is complete;
			// otherwise it is reset.
			if (remainTime != null)
			{
				if (MonoSingleton<PromoterMatchManager>.instance.isPromoterComplete)
					remainTime.Set(matchInfo.MatchLimitTime);
				else
					remainTime.Reset();
			}
		}

		private void UpdateCondition(PromoterMatchData matchData)
		{
			VipInfo vipInfo = MonoSingleton<VipManager>.instance.GetVipInfo(matchData.EntryTerms_Type);
			if (vipInfo == null)
				return;

			if (conditionIcon != null)
			{
				string iconName = vipInfo.data.GetIconName();
				conditionIcon.SetTexture(iconName);
			}

			if (condition != null)
				condition.DoRefresh(Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(matchData.Match_Desc1));
		}

		private void UpdateReward(PromoterMatchData matchData)
		{
			var rewardInfo = Marlboro.Xml.BaseTable<int, List<Marlboro.Rewards.RewardItem>, Marlboro.Rewards.RewardContainer, Marlboro.Rewards.RewardTable>.Instance.GetPackageItem(matchData.Reward_PackageID);
			// Only the first item of the reward package is shown; a null or empty package leaves
			// both widgets as they were.
			if (rewardInfo == null || rewardInfo.Count == 0)
				return;

			if (rewardValue != null)
				rewardValue.DoRefresh(rewardInfo[0].VALUE.ToString());

			if (rewardTextureIcon != null)
				rewardTextureIcon.Set(rewardInfo[0]);
		}

		private void OnMatchLimitExpired()
		{
			Refresh();
		}

		/// <summary>
		/// Entry rule from the match row: type 0 is open to all; otherwise the equipped VIP must
		/// have Vip_ID equal to EntryTerms_Type and a level of at least EntryTerms_Value, so a
		/// value of 3 rejects level 2 and accepts level 3.
		/// </summary>
		private bool CheckPlayable(PromoterMatchData data)
		{
			if (data.EntryTerms_Type == 0)
				return true;

			var curData = MonoSingleton<VipManager>.instance.GetCurrentEquip();
			if (curData == null)
				return false;

			if (curData.Vip_ID != data.EntryTerms_Type)
				return false;

			int curLevel = MonoSingleton<VipManager>.instance.GetVipLevel(curData.Vip_ID);
			if (curLevel < data.EntryTerms_Value)
				return false;

			return true;
		}

		private void GamePlay()
		{
			// Closes the popup through the popup manager before requesting the start, which is
			// then handled by OnStartResult.
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
			PromoterMatchService.RequestMatchStart(OnStartResult);
		}

		private void BuildOpponentData()
		{
			// Reads OpponentData without a null check, so callers need it set.
			var opponentData = MonoSingleton<PromoterMatchManager>.instance.OpponentData;
			MonoSingleton<GameManager>.instance.searchedData = opponentData;

			SkillSystem opponentSkillSystem = GameManager.enemy.skillSystem;
			// The enemy's skills are cleared before the opponent's are added, so skills from an
			// earlier opponent do not remain.
			opponentSkillSystem.RemoveAll();
			for (int i = 0 ; i < opponentData.skills.Count ; ++i)
				opponentSkillSystem.AddSkill(Skill.SkillGroup.Default, opponentData.skills[i]);

			opponentData.RefreshEquipData(GameManager.enemy, true);

			MonoSingleton<Npc>.instance.SelectNpc(opponentData);
		}
	}
}
