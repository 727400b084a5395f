/*
 * Runs the opponent search screen before a match. OnEnter builds a table of match-type previews,
 * reads the current game mode, opens the preview for the current match type and fills in player
 * and opponent info; OnExit closes them again, and Refresh simply runs both in turn. For league
 * matches the game mode reports search progress through ChangeSearchState, which updates the
 * widgets and can start a blind match after a delay. The start and replay buttons forward to the
 * game mode by SendMessage, so a mode without the matching handler ignores them.
 */
using Champion.UI.Boxer;
using Marlboro.MatchRound;
using UnityEngine;

public class UIOpponentSearchPanel : UIPanelActivity
{
	[SerializeField]
	private OpponentInfoPlayer _opponentPlayer;
	[SerializeField]
	private OpponentInfoTarget _opponentTarget;
	[SerializeField]
	private ArcadeMatchPreview arcadeMatch;
	[SerializeField]
	private ChampionLeaguePreview championLeague;
	[SerializeField]
	private RevengeMatchPreview revengeMatch;
	[SerializeField]
	private ChallengeMatchPreview challengeMatch;
	[SerializeField]
	private ReplayingMatchPreview replayingMatch;
	[SerializeField]
	private SocialMatchPreview socialMatch;
	[SerializeField]
	private ClanMatchPreview clanMatch;
	[SerializeField]
	private EventLeaguePreview eventLeague;

	private System.Collections.Generic.Dictionary<MatchType, IMatchPreview> previewTable;
	private GameMode _currentGameMode;
	private IMatchPreview _currentPreview;

	private bool startReplay;

	public override void Refresh()
	{
		this.OnExit();
		this.OnEnter();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		startReplay = false;

		// The table is built only on the first entry, and later entries reuse it.
		if (previewTable == null)
		{
			this.previewTable = new System.Collections.Generic.Dictionary<MatchType, IMatchPreview>();
			this.AddPreview(MatchType.ARCADE, arcadeMatch);
			this.AddPreview(MatchType.LEAGUE, championLeague);
			this.AddPreview(MatchType.REVENGE, revengeMatch);
			this.AddPreview(MatchType.CHALLENGE, challengeMatch);
			this.AddPreview(MatchType.REPLAYING, replayingMatch);
			this.AddPreview(MatchType.SOCIAL, socialMatch);
			this.AddPreview(MatchType.EVENTLEAGUE, eventLeague);
		}

		this._currentGameMode = MonoSingleton<GameModeManager>.instance.curGameMode;
		this.OnInitPreview();
		this.OnInitCharacter();
		// DontRequireReceiver makes this a no-op when the mode has no CheckBackup handler.
		_currentGameMode.SendMessage("CheckBackup", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Unassigned previews are skipped, so GetMatchPreview returns null for their match type. Each
	/// added preview is closed, so none shows until OnInitPreview opens the one for the current
	/// match. Dictionary.Add throws on a duplicate type, which the once-only build in OnEnter
	/// avoids.
	/// </summary>
	private void AddPreview(MatchType match, IMatchPreview preview)
	{
		if (preview == null)
		{
			return;
		}

		preview.Close();
		this.previewTable.Add(match, preview);
	}

	public override void OnExit()
	{
		base.OnExit();

		if (this._opponentPlayer != null)
		{
			this._opponentPlayer.Close();
		}

		if (this._opponentTarget != null)
		{
			this._opponentTarget.Close();
		}

		if (this._currentPreview != null)
		{
			this._currentPreview.Close();
		}

		this._currentPreview = null;

		// Leaving the replay wait mode without pressing replay restores the user profile;
		// startReplay, set by OnReplayBtnClick, skips this.
		if (_currentGameMode.ModeId == GameType.ReplayWaitMode && startReplay == false)
		{
			ReplayService.RestoreUserProfile();
		}
	}

	private void OnInitPreview()
	{
		MatchType match = MonoSingleton<GameManager>.instance.matchType;
		
		this._currentPreview = this.GetMatchPreview(match);
		if (this._currentPreview != null)
		{
			this._currentPreview.Init();
		}

		switch (match)
		{
		case MatchType.LEAGUE:
            {
			    var __currentGameMode = MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.LeaguePlayerSearch) as PlayerSearchMode;

			    if (__currentGameMode != null)
			    {
				    // Assigning rather than adding replaces any handler that an earlier entry
				    // installed, so repeated entries do not stack callbacks.
				    __currentGameMode.stateChangedEvent = new PlayerSearchMode.OpponentSearchStateChangedEvent(this.ChangeSearchState);
			    }
		    }
			break;
		}
	}

	private void OnInitCharacter()
	{
		MatchType match = MonoSingleton<GameManager>.instance.matchType;

		if (this._opponentPlayer != null)
		{
			this._opponentPlayer.InitUserData(match);
		}

		if (this._opponentTarget != null)
		{
			this._opponentTarget.InitUserData(match);
		}


		// Stance advantage needs both sides' stances, so it is set only after both have loaded
		// their data, and only when both exist.
		if (_opponentPlayer != null && _opponentTarget != null)
		{
			_opponentPlayer.SetStanceAdvantage(_opponentTarget.GetStance());
			_opponentTarget.SetStanceAdvantage(_opponentPlayer.GetStance());
		}
	}

	/// <summary>
	/// Called by the league search mode on each state change. The player's data is reloaded while
	/// the opponent gets the new state, and then the stances are recomputed against each other.
	/// </summary>
	private void ChangeSearchState(OpponentSearchState searchState, bool autoStart)
	{
		if (_currentPreview != null)
		{
			_currentPreview.UpdateUI(searchState);
		}

		if (this._opponentPlayer != null)
		{
			this._opponentPlayer.InitUserData(MonoSingleton<GameManager>.instance.matchType);
		}

		if (this._opponentTarget != null)
		{
			this._opponentTarget.UpdateUI(searchState);
		}

		if (_opponentPlayer != null && _opponentTarget != null)
		{
			_opponentPlayer.SetStanceAdvantage(_opponentTarget.GetStance());
			_opponentTarget.SetStanceAdvantage(_opponentPlayer.GetStance());
		}

		if (autoStart && searchState == OpponentSearchState.SearchFailed)
		{
			LogManager.instance.UserAction(LogBase.ActionName.BLINDMATCH_PLAY_FAIL);
		}

		// Only an automatic start that reaches SearchEnd launches the match by itself; a failed
		// automatic search is only logged.
		if (autoStart && searchState == OpponentSearchState.SearchEnd)
		{
			StartCoroutine(this.StartBlindMatch());
		}
	}

	private System.Collections.IEnumerator StartBlindMatch()
	{
		// Input stays blocked during the delay, so the player cannot trigger another action before
		// the blind match starts.
		MonoSingleton<UIPanelManager>.instance.BlockInput();

		yield return new WaitForSeconds(MonoSingleton<Constants>.instance.blindMatchStartDelay);

		MonoSingleton<UIPanelManager>.instance.UnblockInput();

		_currentGameMode.SendMessage("OnStartBlindMatch", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Checks run in order: a game mode must be present, the stamina condition must be met
	/// (otherwise the out-of-stamina shortcut opens), and then each match type has its own check.
	/// League needs a finished search with searched data. Arcade and event league need no start
	/// request already pending, and event league also needs a selected league. Other match types
	/// pass.
	/// </summary>
	private bool IsPossibleStart()
	{
		if (this._currentGameMode == null)
		{
			return false;
		}

		MatchType currentMatch = MonoSingleton<GameManager>.instance.matchType;
		if (this.IsConditionContent(currentMatch) == false)
		{
			UIPopupShortcut.OnOutOfStamina();
			return false;
		}

		switch (currentMatch)
		{
		case MatchType.LEAGUE:
			{
				var gameMode = _currentGameMode as PlayerSearchMode;

				if (gameMode == null || gameMode.opponentSearchState != OpponentSearchState.SearchEnd
					|| MonoSingleton<GameManager>.instance.searchedData == null)
				{
					return false;
				}
			}
			break;

		case MatchType.ARCADE:
			{
				var gameMode = _currentGameMode as ArcadeExhibitionMode;

				if (gameMode == null || gameMode.IsRequestGameStart == true)
				{
					return false;
				}
			}
			break;

		case MatchType.EVENTLEAGUE:
			if (MonoSingleton<EventLeagueManager>.instance.CheckSelectedEventLeague() == false)
			{
				return false;
			}

			var __currentGameMode = _currentGameMode as EventWaitMode;

			if (__currentGameMode == null || __currentGameMode.IsRequestGameStart == true)
			{
				return false;
			}
			break;
		}

		return true;
	}

	private int GetNeedInventoryCount()
	{
		switch (MonoSingleton<GameManager>.instance.matchType)
		{
		case MatchType.EVENTLEAGUE:
		case MatchType.ARCADE:
			return 3;
		case MatchType.SOCIAL:
			return 0;
		}

		return 2;
	}

	public void OnStartBtnClick()
	{
		if (_currentGameMode == null || this.IsPossibleStart() == false)
		{
			return;
		}

		MonoSingleton<UIPopupManager>.instance.ClosePopup();
		_currentGameMode.SendMessage("OnFight", SendMessageOptions.DontRequireReceiver);
	}

	public void OnReplayBtnClick()
	{
		if (_currentGameMode == null || _currentGameMode.ModeId != GameType.ReplayWaitMode)
		{
			return;
		}

		startReplay = true;

		MonoSingleton<UIPopupManager>.instance.ClosePopup();
		_currentGameMode.SendMessage("OnFight", SendMessageOptions.DontRequireReceiver);
	}

	private IMatchPreview GetMatchPreview(MatchType matchType)
	{
		IMatchPreview preview = null;
		this.previewTable.TryGetValue(matchType, out preview);
		return preview;
	}

	private bool IsConditionContent(MatchType matchType)
	{
		if (MonoSingleton<GameManager>.instance.conditionSystem == null)
		{
			return false;
		}

		return MonoSingleton<GameManager>.instance.conditionSystem.IsConditionContent(matchType);
	}
}
