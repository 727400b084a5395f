/*
 * Drives the main lobby panel. On entering, it shows the player's league rank, score and tier,
 * enters the time box and starts a once-a-second countdown to the next ranking reward. It also
 * subscribes to the end of scene changes; that handler removes itself, so it runs once per entry.
 * A pair of public methods switches between the normal list objects and a photo-mode touch panel.
 * Button handlers open the league search, the leaderboard or sharing.
 */
using UnityEngine;
using Marlboro;
using Marlboro.Box;
using Champion.UI;
using Marlboro.Xml;
using Marlboro.DivisionLeague;
using Marlboro.StringTable;
using Marlboro.UserData;
using System;


public class UIMainPanel : UIPanelActivity {
	[SerializeField]
	private UILabelHelper				ranking;
	[SerializeField]
	private UITexture					tierTexture;
	[SerializeField]
	private UILabelHelper				score;
	[SerializeField]
	private UILabelHelper				divisionExpireTime;
	[SerializeField]
	private TimeBox						timeBox;
	[SerializeField]
	private GameObject					unLockLeagueMark;
	[SerializeField]
	private UICustomButton 				btnLeague;

	public    int               _testIndex;
	[SerializeField]
	private GameObject[]        _listViewGameObject;
	[SerializeField]
	private GameObject			_photoModeTouchPanel;
	[SerializeField]
	private UIAlarmStaffBonus	alarmStaff;

	private void Awake()
	{
	}

	public override void OnEnter ()
	{
		base.OnEnter ();

		SetLeagueInfo();
		timeBox.Enter();
		
		MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
		
		// InvokeRepeating finds UpdateTime by its name string, so renaming the method silently
		// stops the countdown.
		InvokeRepeating("UpdateTime", 0f, 1f);

		OnEnableListGameObject();

		alarmStaff.Refresh();
	}

    public TimeBox GetTimebox()
    {
        return timeBox;
    }

    /// <summary>
    /// Once the remaining time reaches zero, the repeat is cancelled and the restart guide shown.
    /// The countdown resumes only on the next OnEnter.
    /// </summary>
    private void UpdateTime()
	{
		TimeSpan nextRankingReward = MonoSingleton<DivisionLeagueManager>.instance.NextRankingRemainTime;

		if (nextRankingReward > System.TimeSpan.Zero)
		{
			divisionExpireTime.DoRefresh(nextRankingReward.ToString(2));
		}
		else
		{
			CancelInvoke("UpdateTime");
			divisionExpireTime.DoRefresh(StringTable.Instance.GetItem("Common_LeagueRestartReadyGuide"));
		}
	}
	
	private void OnSceneChangeEnd(Champion.SceneManagement.GameSceneData scene)
	{
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
	}
	
		/// <summary>
		/// Photo mode: hides the top menu and every list object and shows the touch panel.
		/// OnEnableListGameObject reverses each step.
		/// </summary>
		public void OnDisableListGameObject()
		{
			UIManager.instance.SetViewTopMenu(false);

			for (int i = 0; i < _listViewGameObject.Length; i++)
		{
			_listViewGameObject[i].SetActive(false);
		}

		_photoModeTouchPanel.SetActive(true);
	}
	
		public void OnEnableListGameObject()
		{
			UIManager.instance.SetViewTopMenu(true);

			for (int i = 0; i < _listViewGameObject.Length; i++)
		{
			_listViewGameObject[i].SetActive(true);
		}

		_photoModeTouchPanel.SetActive(false);
	}
	
	private void SetLeagueInfo()
	{
		DivisionRanking myRank = MonoSingleton<DivisionLeagueManager>.instance.curRanking;

		if (null != myRank && null != myRank.MyData)
		{
			// With no ranking or no own data, both labels show "-" and the tier texture keeps
			// whatever it had.
			ranking.DoRefresh(myRank.MyRank);
			score.DoRefresh(myRank.MyData.SCORE);
			tierTexture.SetTexture(MonoSingleton<DivisionLeagueManager>.instance.myTierImage);
		}
		else
		{
			ranking.DoRefresh("-");
			score.DoRefresh("-");
		}
	}

	public void OnClickChampionLeague()
	{
		// With no empty time box slot, the slot-full popup is shown first, and its callback still
		// goes to the league search.
		if (TimeBoxService.GetSlotCount(Marlboro.Box.TimeBoxSlotState.EMPTY) == 0)
		{
			UIPopupShortcut.ShowRewardBoxSlotFull(() =>
				{
					MonoSingleton<GameManager>.instance.Goto(Champion.SceneManagement.GameSceneType.LeaguePlayerSearch);
				});

			return;
		}

		MonoSingleton<GameManager>.instance.Goto(Champion.SceneManagement.GameSceneType.LeaguePlayerSearch);
	}

	private void PlayArcadeSequence()
	{
	}

	public void OnClickRanking()
	{
		// Logs level, member index, leader score and the current scene before leaving for the
		// leaderboard.
		LogManager.instance.UserAction(LogBase.ActionName.LEAGUE_LEADERBOARD, new string[] { MonoSingleton<PCDataManager>.instance.level.ToString(), MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString(), MonoSingleton<PCDataManager>.instance.LeaderScore.ToString(), MonoSingleton<GameManager>.instance.curSceneName });
		MonoSingleton<GameManager>.instance.Goto("LeaderBoardMode");
	}
	
	public void OnClickShare()
	{
		UISharing.Show();
	}
}

/// <summary>
/// Serializable holder for one boxer's HP, DP and rage sliders and name label, exposed again
/// through read-only properties.
/// </summary>
[System.Serializable]
public class UIMatchBoxer
{
    
    public UISlider _hp;
    public UISlider _dp;
    public UISlider _rage;
    public UILabel _name;

    public UISlider hp
    {
        get { return _hp; }
    }

    public UISlider dp
    {
        get { return _dp; }
    }

    public UISlider rage
    {
        get { return _rage; }
    }

    public UILabel name
    {
        get { return _name; }
    }
}
