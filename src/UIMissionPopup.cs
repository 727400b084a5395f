/*
 * Tabbed mission popup whose first two tabs are the daily and other mission panels. OnCreate picks
 * the starting tab from the mission type, selects it and refreshes both tabs' marks. The buttons
 * switch to tabs 0, 1 and 2.
 */
using Marlboro.Achievement;
using Marlboro.Xml;
using Marlboro.StringTable;
using UnityEngine;


public class UIMissionPopup : UITabPopupActivity
{
    public override void OnCreate(Intent it)
    {
        int defaultTab = DefaultTab;

        MissionType missionType = MissionType.UNLIMITED;

        // If no mission list is loaded, no tab is selected.
        if (MonoSingleton<AchievementManager>.instance.CurMissionList == null)
            return;
        
        // ACCUMULATE and CHALLENGE open tab 1 and DAILY opens tab 0; any other type keeps the
        // inspector default.
        if (missionType == MissionType.ACCUMULATE)
            defaultTab = 1;
        else if (missionType == MissionType.DAILY)
            defaultTab = 0;
        else if (missionType == MissionType.CHALLENGE)
            defaultTab = 1;

        SetTab(defaultTab, it);

        RefreshMarks();


    }

    public void RefreshMarks()
    {
        // Expects at least two tabs, with a MissionDailyTab at index 0 and a MissionOtherTab at
        // index 1.
        if (_tabs.Length < 2)
            return;

        var tab01 = _tabs[0].TabPanel as MissionDailyTab;
        var tab02 = _tabs[1].TabPanel as MissionOtherTab;

        tab01.RefreshMarks();
        tab02.RefreshMarks();
    }

    public override void OnClose()
    {
    }

    void OnDaily()
    {
        SetTab(0);
    }

    void OnOther()
    {
        SetTab(1);
    }

    void OnSummary()
    {
        SetTab(2);
    }
}
