/*
 * Hands the player's milestones to the marketing tools (Adjust, Firebase Analytics, Facebook app
 * events), each a MarketingBase on this object that takes the actions it tracks. Some milestones are
 * sent by their screens (UserAction); the others it watches for itself once the managers that hold
 * them are added as listeners: the first lobby of a session (Login), out-game tutorials ended
 * (TutorialEnd), the first time a division tier is reached (League_01..03) and the first clear of a
 * story group's opening stage (Story_1_1, Story_2_1). A milestone of a player's lifetime is sent once,
 * and remembered in the player's prefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MaldivesUnity.Util;
using Marlboro.Npc;
using Champion.Marketing;

public class MarketingToolManager : MonoSingleton<MarketingToolManager>
{
	private const string SentKeyFormat = "Marketing/Sent/{0}";

	private List<MarketingBase> tools = new List<MarketingBase>();

	private GameModeManager gameModeManager = null;
	private GameMode lastGameMode = null;
	private bool loginSent = false;

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	void Awake()
	{
		CreateTools();
	}

	public override void OnReset()
	{
		gameModeManager = null;
		lastGameMode = null;
		loginSent = false;
	}

	/// <summary>
	/// Hands the action to every tool that tracks it.
	/// </summary>
	public void UserAction(MarketingBase.ActionName actionName, params object[] args)
	{
		if (actionName == MarketingBase.ActionName.Invalid)
		{
			return;
		}

		CreateTools();
		for (int i = 0; i < tools.Count; ++i)
		{
			MarketingBase tool = tools[i];
			if (tool != null && tool.IsValidAction(actionName))
			{
				tool.UserAction(actionName, args);
			}
		}
	}

	/// <summary>
	/// Watches the game modes: the first lobby of the session and the first clears of story groups.
	/// </summary>
	public void AddListener(GameModeManager manager)
	{
		gameModeManager = manager;
		lastGameMode = manager != null ? manager.curGameMode : null;
	}

	public void AddListener(OutGameTutorialManager manager)
	{
		if (manager == null)
		{
			return;
		}

		manager.TutorialEnd -= OnTutorialEnd;
		manager.TutorialEnd += OnTutorialEnd;
	}

	public void AddListener(DivisionLeagueManager manager)
	{
		if (manager == null)
		{
			return;
		}

		manager.DivisionChanged -= OnDivisionChanged;
		manager.DivisionChanged += OnDivisionChanged;
	}

	void Update()
	{
		if (gameModeManager == null)
		{
			return;
		}

		GameMode current = gameModeManager.curGameMode;
		if (current == lastGameMode)
		{
			return;
		}

		lastGameMode = current;
		if (current != null)
		{
			OnEnterMode(current.ModeId);
		}
	}

	private void OnEnterMode(GameType mode)
	{
		switch (mode)
		{
			case GameType.Menu:
				if (loginSent == false)
				{
					loginSent = true;
					UserAction(MarketingBase.ActionName.Login, MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString());
				}
				break;

			case GameType.GameResult:
				CheckStoryClear();
				break;
		}
	}

	private void CheckStoryClear()
	{
		if (MonoSingleton<GameManager>.instance.matchType != Marlboro.MatchRound.MatchType.MT_ARCADE)
		{
			return;
		}

		ArcadeNpcData cleared = MonoSingleton<PCDataManager>.instance.firstClearOpponent;
		if (cleared == null)
		{
			return;
		}

		NpcGroupData group = ArcadeNpcTable.Instance.GetOpponentGroup(cleared.NpcID);
		if (group == null || group.Difficult != 1)
		{
			return;
		}

		SendOnce(string.Format("Story_{0}_1", group.GroupID));
	}

	private void OnTutorialEnd(int tutorialId)
	{
		UserAction(MarketingBase.ActionName.TutorialEnd, tutorialId.ToString());
	}

	private void OnDivisionChanged(int prevTier, int curTier)
	{
		if (curTier <= prevTier)
		{
			return;
		}

		SendOnce(string.Format("League_{0:00}", curTier));
	}

	/// <summary>
	/// Sends the milestone named so, if the tools know it, the first time the player reaches it.
	/// </summary>
	private void SendOnce(string actionName)
	{
		MarketingBase.ActionName action;
		if (Enum.TryParse(actionName, out action) == false || Enum.IsDefined(typeof(MarketingBase.ActionName), action) == false)
		{
			return;
		}

		string key = string.Format(SentKeyFormat, actionName);
		if (CommonUtil.GetBool(key))
		{
			return;
		}

		CommonUtil.SetBool(key, true);
		UserAction(action);
	}

	private void CreateTools()
	{
		if (tools.Count > 0)
		{
			return;
		}

		// The tools set up on this object (its prefab) are used as they are; else the three are added,
		// the Facebook one tracking the purchases.
		tools.AddRange(GetComponents<MarketingBase>());
		if (tools.Count > 0)
		{
			return;
		}

		tools.Add(gameObject.AddComponent<AdjustTool>());
		tools.Add(gameObject.AddComponent<FirebaseAnalyticsTool>());

		FacebookLogTool facebook = gameObject.AddComponent<FacebookLogTool>();
		facebook.Actions = new MarketingBase.ActionName[] { MarketingBase.ActionName.Purchase };
		tools.Add(facebook);
	}
}
