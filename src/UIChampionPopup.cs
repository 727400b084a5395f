/*
 * Opens a tabbed league popup. OnCreate takes the starting tab from the intent and, for the attack
 * and defence tabs, puts the matching match log into the intent. It also sets the league emblem
 * and its background from the player's current division and shows the new mark if any defence log
 * entry is new, and only then passes the intent to the base popup. The tab handlers attach the
 * same logs when switching tabs. Backup records the tab and selection so the popup can be rebuilt
 * later.
 */
using Marlboro;
using Marlboro.DivisionLeague;
using System;
using UnityEngine;

public class UIChampionPopup : UITabPopup
{
    /// <summary>
    /// One entry per division, found by division minus one: division 1 uses spriteNames[0].
    /// </summary>
    [Serializable]
    protected class LeagueSprites
    {
	[SerializeField]
	private string emblemSpriteName;
	[SerializeField]
	private string backgroundSpriteName;

	public string EmblemName
	{
	    get { return emblemSpriteName; }
	}

	public string BackgroundName
	{
	    get { return backgroundSpriteName; }
	}
    }

    [SerializeField]
    private LeagueSprites[] spriteNames;

    [SerializeField]
    private UISprite leagueGrade;

    [SerializeField]
    private UISprite leagueGradeBG;

    [SerializeField]
    private GameObject newMark;

    public override void OnCreate(Intent it)
    {
	if (it.Contains("TAB"))
	    DefaultTab = (int)it["TAB"];

	// The record list has to be in the intent before base.OnCreate, so that a popup opened on tab
	// 2 or 3 gets the same data the tab handlers would pass.
	switch (DefaultTab)
	{
	case 2:
	    it["RECORD_LIST"] = MonoSingleton<RevengeMatchManager>.instance.OffenseLog;
	    break;
	case 3:
	    it["RECORD_LIST"] = MonoSingleton<RevengeMatchManager>.instance.DefenseLog;
	    break;
	}


	var ranking = MonoSingleton<DivisionLeagueManager>.instance.curRanking;

	if (ranking != null && 0 != ranking.Count)
	{
	    DivisionRankingItem item = (DivisionRankingItem)ranking.MyData;
	    // For example, division 3 reads spriteNames[2], so the array needs an entry for every
	    // division.
	    leagueGrade.spriteName = spriteNames[item.DIVISION-1].EmblemName;
	    leagueGradeBG.spriteName = spriteNames[item.DIVISION-1].BackgroundName;

	    leagueGradeBG.ResetAspectRatio();
	    leagueGrade.ResetAspectRatio();
	}

	// Hidden first. The first new defence log entry found shows it and ends the loop.
	newMark.SetActive(false);
	var log = MonoSingleton<RevengeMatchManager>.instance.DefenseLog;
	if (null != log && 0 < log.Count)
	{
	    for (int i = 0; i < log.Count; i++)
	    {
		if (true == MonoSingleton<RevengeMatchManager>.instance.IsNewMatchLog(log[i]))
		{
		    newMark.SetActive(true);
		    break;
		}
	    }
	}

	base.OnCreate(it);
    }

    public void OnRankingTab()
    {
	SetTab(0);
    }

    public void OnTopRankingTab()
    {
	SetTab(1);
    }

    public void OnOffenseInfoTab()
    {
	Intent intent = new Intent();
	intent["RECORD_LIST"] = MonoSingleton<RevengeMatchManager>.instance.OffenseLog;
	SetTab(2, intent);
    }

    public void OnDefenseInfoTab()
    {
	Intent intent = new Intent();
	intent["RECORD_LIST"] = MonoSingleton<RevengeMatchManager>.instance.DefenseLog;
	SetTab(3, intent);
    }

    public override Intent Backup()
    {
	// Starts from the current panel's own backup data, or an empty intent, and adds the tab, the
	// sub tab and the selected item.
	Intent intent = null;
	if (currentTab != null)
	{
	    intent = currentTab.TabPanel.GetBackUpData();
	}
	if (intent == null)
	{
	    intent = new Intent();
	}
	
	intent["TAB"] = curTabIdx;
	// The stored value is one less than the panel's index, e.g. a SelectTabIndex of 1 is saved as
	// 0.
	if (currentTab != null)
	{
	    intent["SUB_TAB"] = currentTab.TabPanel.SelectTabIndex - 1;
	    intent["SELECT_INDEX"] = currentTab.TabPanel.SelectItemIndex;
	}
	return intent;
    }
}
