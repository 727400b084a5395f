/*
 * Shows the group-match lobby: the league end time, the player's division rank and score, the
 * remaining match count and recharge options, and a list of opponents. OnEnter builds the list and
 * fills every label from the GroupMatchManager and DivisionLeagueManager singletons. It then
 * registers with UIWaitResponse and asks the manager to refresh profiles. A completed profile
 * refresh triggers a ranking refresh, and a completed ranking refresh selects a default opponent
 * and plays the list's enter tween. Recharge, ad reward and fight buttons call into the manager or
 * the select mode, and successful recharges redraw the match count.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Champion.UI
{
	using Marlboro.MatchBot;

    public class UIGroupMatchPanel : UIPanelActivity, IResponse
    {
    	[SerializeField]
    	private UIToggle toggleRecharge;

        [SerializeField]
    	private UILabelHelper labelRechargePrice;

    	[SerializeField]
    	private UIToggle toggleAd;

        [SerializeField]
    	private ListItemHelper listTargets;

    	[SerializeField]
    	private UIRemainTime timeLeagueEnd;

    	[SerializeField]
    	private UILabelHelper labelRanking;
    	
        [SerializeField]
    	private UILabelHelper labelStarPoint;

    	[SerializeField]
    	private UILabelHelper labelMatchStarPoint;

        [SerializeField]
    	private UILabelHelper labelMatchCount;

    	[SerializeField]
    	private UIButton buttonFight;

        [SerializeField]
    	private UIToggle toggleReset;

    	[SerializeField]
    	private UIRemainTime matchCountResetTime;

    	private Marlboro.Shop.ShopData rechargeProduct;

    	public override void OnEnter()
    	{
    		base.OnEnter();

    		if(timeLeagueEnd != null)
    		{
                // DivisionLeague 종료시간 == MatchBot Reset시간
                DateTime nextDailyReset = MaldivesUnity.Util.CommonUtil.UTCNow + MonoSingleton<DivisionLeagueManager>.instance.NextRankingRemainTime;
    			timeLeagueEnd.Set(nextDailyReset);
    		}

    		if(listTargets != null)
    		{
    			// onInit is assigned with "=" so it replaces any earlier handler, while
    			// onReposition is removed before it is added so re-entering the panel never leaves
    			// two subscriptions.
    			listTargets.onInit = InitTarget;
    			listTargets.onReposition -= OnReposition;
    			listTargets.onReposition += OnReposition;
    			// SetCount creates one list entry per user; each entry is then configured through
    			// InitTarget with its index.
    			listTargets.SetCount(MonoSingleton<GroupMatchManager>.instance.UserCount);
    		}

    		UpdateRanking();
    		UpdateMatchCount();
    		UpdateRechargePrice();
    		// Passing null shows 0 acquirable points until an opponent is selected.
    		UpdateMatchStarPoint(null);

            // The panel stays in UIWaitResponse until SelectDefaultTargetDelay removes it after
            // the ranking update arrives.
            UIWaitResponse.instance.Add(this);

    		MonoSingleton<GroupMatchManager>.instance.OnProfileUpdate += OnProfileUpdate;
    		MonoSingleton<GroupMatchManager>.instance.OnRankingUpdate += OnRankingUpdate;
    		// Subscriptions must exist before this call so the profile-then-ranking callback chain
    		// is not missed.
    		MonoSingleton<GroupMatchManager>.instance.RefreshProfiles();
    	}

    	void OnReposition()
    	{
    		// Entries are put in their pre-enter pose only when the ranker list changed; PlayTween
    		// later runs under the same condition.
    		if(MonoSingleton<GroupMatchManager>.instance.RankerUpdated)
    		{
    			ReadyTween();
    		}
    	}

    	private void ReadyTween()
    	{
    		if(listTargets == null)
    		{
    			return;
    		}

    		// 기회가 있다면 Enter Reset
    		for(int i=0; i<listTargets.Count; ++i)
    		{
    			GameObject child = listTargets.Get(i);
    			var helper = child.GetComponent<UIGroupMatchTarget>();
    			if(helper != null)
    			{
    				helper.ReadyEnter();
    			}
    		}
    	}

    	private void PlayTween()
    	{
    		for(int i=0; i<listTargets.Count; ++i)
    		{
    			GameObject child = listTargets.Get(i);
    			var helper = child.GetComponent<UIGroupMatchTarget>();
    			if(helper != null)
    			{
    				helper.PlayEnter();
    			}
    		}
    	}

    	[ContextMenu("Restart")]
    	void RestartTween()
    	{
    		if(listTargets != null)
    		{
    			listTargets.Reposition();
    		}

    		ReadyTween();
    		PlayTween();
    	}

    	void UpdateRanking()
    	{
    		var ranking = MonoSingleton<DivisionLeagueManager>.instance.curRanking;
            // Without a current ranking or player data, both labels fall back to "-".
            var profile = ranking != null ? ranking.MyData : null;

    		if(labelRanking != null)
    		{
    			if(profile != null)
    			{
    				labelRanking.DoRefresh(profile.Tierrank);
    			}
    			else
    			{
    				labelRanking.DoRefresh("-");
    			}
    		}

    		if(labelStarPoint != null)
    		{
    			if(profile != null)
    			{
    				labelStarPoint.DoRefresh(profile.SCORE);
    			}
    			else
    			{
    				labelStarPoint.DoRefresh("-");
    			}
    		}
    	}

    	void UpdateRechargePrice()
    	{
    		// The product is cached in the field because OnClickRechargeCash needs its price and
    		// price type later; with no table row the label shows 0.
    		rechargeProduct = Marlboro.Xml.BaseTable<int, Marlboro.Shop.ShopData, Marlboro.Shop.ShopContainer, Marlboro.Shop.ShopTable>.Instance.Get(Constants.GroupMatch.RechargeProductId);
    		if(labelRechargePrice != null)
    		{
    			int rechargePrice = rechargeProduct != null ? rechargeProduct.priceAmount : 0;
    			labelRechargePrice.DoRefresh(rechargePrice);
    		}
    	}

    	void UpdateMatchCount()
    	{
    		#region Recharge
    		if(toggleRecharge != null)
    		{
    			toggleRecharge.value = MonoSingleton<GroupMatchManager>.instance.CanRecharge;
    		}
    		#endregion

    		#region Ad
    		if(toggleAd != null)
    		{
    			toggleAd.value = MonoSingleton<GroupMatchManager>.instance.IsAdReady();
    			// Each time this runs while an ad is ready, a show action is logged and the ad
    			// name is set, so the ad reward can be attributed to this recharge.
    			if(toggleAd.value)
    			{
    				LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "GroupMatchRecharge");
    				MonoSingleton<Champion.Advertisement.AdManager>.instance.curAdName = "GroupMatchRecharge";
    			}
    		}
    		#endregion

    		#region MatchCount
    		var manager = MonoSingleton<GroupMatchManager>.instance;
    		if(labelMatchCount != null)
    		{
    			labelMatchCount.DoRefresh(manager.MatchCountLeft, manager.MatchCountMax);
    		}

    		if(buttonFight != null)
    		{
    			// Fighting is enabled while at least one match is left, and the reset toggle turns
    			// on only when exactly zero remain.
    			buttonFight.isEnabled = (manager.MatchCountLeft > 0);
    		}
    		#endregion

    		#region Reset
    		if(toggleReset != null)
    		{
    			toggleReset.value = (manager.MatchCountLeft == 0);
    		}

    		if(matchCountResetTime != null)
    		{
    			matchCountResetTime.Set(MonoSingleton<GroupMatchManager>.instance.DailyResetTime);
    		}
    		#endregion
    	}

    	void UpdateMatchStarPoint(MatchUserProfile profile)
    	{
    		if(labelMatchStarPoint != null)
    		{
    			int aquire = profile != null ? profile.AcquirableLeaderScore : 0;
    			labelMatchStarPoint.DoRefresh(aquire);
    		}
    	}

    	public override void OnExit()
    	{
    		base.OnExit();
    		// These unsubscriptions pair with the subscriptions in OnEnter so the singleton does
    		// not call back into an exited panel.
    		MonoSingleton<GroupMatchManager>.instance.OnProfileUpdate -= OnProfileUpdate;
    		MonoSingleton<GroupMatchManager>.instance.OnRankingUpdate -= OnRankingUpdate;
    	}

    	#region ListTarget
    	void InitTarget(GameObject go, int index)
    	{
    		var helper = go.GetComponent<Champion.UI.UIGroupMatchTarget>();
    		if(helper == null)
    		{
    			return;
    		}

    		helper.Init(index);

    		// Remove-then-add keeps a single onSelect handler when the recycled entry is
    		// initialised again.
    		helper.onSelect -= OnTargetSelect;
    		helper.onSelect += OnTargetSelect;
    	}

    	void OnTargetSelect(int index)
    	{
    		var manager = MonoSingleton<GroupMatchManager>.instance;
    		// The selected entry's index maps directly to the manager's user index, because
    		// entries were created from UserCount.
    		var profile = manager.Get(index);
    		UpdateMatchStarPoint(profile);
    	}
    	#endregion

    	#region CallBack
    	void OnProfileUpdate()
    	{
    		// Rankings are refreshed only after profiles arrive, which fixes the order profiles →
    		// rankings → OnRankingUpdate.
    		MonoSingleton<GroupMatchManager>.instance.RefreshRankings();
    	}

        void OnRankingUpdate()
    	{
            UpdateRanking();
    		StartCoroutine(SelectDefaultTargetDelay());
    	}

    	IEnumerator SelectDefaultTargetDelay()
    	{
            // Waits for the scene transition to finish before releasing the wait indicator and
            // touching the list.
            yield return new WaitUntil(() => MonoSingleton<GameManager>.instance.sceneManager.isDone);
            
            UIWaitResponse.instance.Remove(this);

            SelectDefaultTarget();

    		// A real-time delay, unaffected by time scale, gives the target selection time to
    		// apply before the tween plays.
    		yield return new WaitForSecondsRealtime(0.3f);

    		// NOTICE : OnTargetSelect 종료 후 실행
    		if(MonoSingleton<GroupMatchManager>.instance.RankerUpdated)
    		{
    			PlayTween();
    			// Notifies the manager after playing, presumably so the same ranker change does
    			// not trigger the tween on a later entry.
    			MonoSingleton<GroupMatchManager>.instance.OnNotityRankerUpdate();
    		}
    	}

    	void SelectDefaultTarget()
    	{
    		if(listTargets == null)
    		{
    			return;
    		}

    		int selectIndex = 0;
    		// If the select mode holds a previous selection, the entry with that member index is
    		// chosen; otherwise, or if no profile matches, index 0 is used.
    		GroupMatchSelectMode mode = MonoSingleton<GameManager>.instance.GetGameMode<GroupMatchSelectMode>("GroupMatchSelect");
    		if(mode != null)
    		{
    			if(mode.Selection != null)
    			{
    				long memberIdx = (long)mode.Selection;
    				var manager = MonoSingleton<GroupMatchManager>.instance;
    				for(int i=0; i<manager.UserCount; ++i)
    				{
    					var profile = manager.Get(i);
    					if(profile != null && profile.MemberIdx == memberIdx)
    					{
    						selectIndex = i;
    						break;
    					}
    				}
    			}
    		}

    		GameObject go = listTargets.Get(selectIndex);
    		if(go == null)
    		{
    			return;
    		}

    		var target = go.GetComponent<Champion.UI.UIGroupMatchTarget>();
    		if(target == null)
    		{
    			return;
    		}

    		target.Select();
    	}
    	#endregion

    	#region OnClick Buttons
    	public void OnClickLeaderboard()
    	{
    		LogManager.instance.UserAction(LogBase.ActionName.LEAGUE_LEADERBOARD, 
                MonoSingleton<PCDataManager>.instance.level.ToString(),
                MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString(),
                MonoSingleton<PCDataManager>.instance.LeaderScore.ToString(),
                MonoSingleton<GameManager>.instance.curSceneName);

    		MonoSingleton<GameManager>.instance.Goto("LeaderBoardMode");
    	}

    	public void OnClickRechargeCash()
    	{
    		if(rechargeProduct == null)
    		{
    			return;
    		}

    		// Stops before the request when CheckMoney returns false for the product's price and
    		// currency.
    		if(!UIPopupShortcut.CheckMoney(rechargeProduct.priceAmount, rechargeProduct.priceType))
    		{
    			return;
    		}

    		// The first argument is false for a paid recharge and true in OnAdReward, so the
    		// manager can tell the two sources apart.
    		MonoSingleton<GroupMatchManager>.instance.RequestRecharge(false, (bool success) =>
    		{
    			if(success)
    			{
    				UpdateMatchCount();
    			}
    		});
    	}

    	public void OnAdReward()
    	{
    		MonoSingleton<GroupMatchManager>.instance.RequestRecharge(true, (bool success) =>
    		{
    			if(success)
    			{
    				UpdateMatchCount();
    			}
    		});
    	}

    	public void OnClickFight()
    	{
    		GroupMatchSelectMode mode = MonoSingleton<GameManager>.instance.GetGameMode<GroupMatchSelectMode>("GroupMatchSelect");
    		if(mode != null)
    		{
    			mode.RequestMatchStart();
    		}
    	}
    	#endregion
    }
}
