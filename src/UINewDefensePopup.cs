/*
 * Sums up the defense matches passed in the intent as win and loss counts, total trophies and
 * total looted coins, and writes each into a label through a localized format string.
 */
using System.Collections.Generic;
using UnityEngine;

using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.MatchRound;

using MaldivesUnity;
using Marlboro.Rewards;

public class UINewDefensePopup : UIPopupActivity 
{   
    [SerializeField] UILabel _totalScore;
    [SerializeField] UILabel _trophy;
    [SerializeField] UILabel _coin;

    List<MatchLogItem> logItems = new List<MatchLogItem>();

    public override void OnCreate(Intent it)
    {
        logItems = it["NEWEST_REVENGE_LIST"] as List<MatchLogItem>;

		List<MatchLogItem> win = logItems.FindAll (o => o.WIN == true);
		int winCnt = win.Count;
		// Every entry not marked as a win counts as a loss, so 5 entries with 3 wins show 3 and 2.
		int loseCnt = logItems.Count - winCnt;

        int totalTrophy = 0;
        int coin = 0;

        for (int i = 0; i < logItems.Count; i++)
        {
            // Coins and trophies are plain sums over all entries, wins and losses alike, so any
            // negative entries lower the total.
            coin += logItems[i].LOOTED_GOLD;
            totalTrophy += logItems[i].LEADER_SCORE;
        }

        _totalScore.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NewDefenseRecordGuide_ScoreColor"), winCnt, loseCnt);
        _trophy.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NewDefenseRecordGuide_TrophyColor"), totalTrophy);       
        _coin.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NewDefenseRecordGuide_CoinColor"), coin);
    }

    public override void OnClose()
    {

    }

    public void OnDefenseRecord()
    {
        
    }
}
