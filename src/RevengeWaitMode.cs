/*
 * Waiting screen before a revenge fight. Pressing fight first asks MatchService whether the player
 * is protected. It then asks RevengeService to start the match for the selected log item. The mode
 * switches to RevengeFightMode only after the server agrees. When the server refuses, the player
 * sees a popup and the revenge log entry for that match is refreshed.
 */
using UnityEngine;
using MaldivesUnity;

public class RevengeWaitMode : GameMode
{
    public RevengeWaitMode() : base(GameType.RevengeWaitMode) { }

    public override bool isShowEnemy { get { return true; } }

    public override void PreProcessor()
    {
        // Stops the camera following before the mode is entered, so the two boxers stay framed.
        MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
    }

    public override void Initialization()
    {
        base.Initialization();
    }

    public override void OnEnterMode()
    {
        Initialization();
        // Wait stances are applied before base.OnEnterMode, and the panel is refreshed afterward.
        ApplyWaitMotion();
        base.OnEnterMode();
        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
    }

    public override void OnLeaveMode()
    {
        ApplyDefaultIdle();
        base.OnLeaveMode();
    }

    /// <summary>
    /// Callback target for the protection check. It starts the fight on success and shows the error
    /// code otherwise.
    /// </summary>
    protected void CheckResult(MaldivesResult result)
    {
        if (result.isSuccess)
        {
            StartFight();
        }
        else
        {
            UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode);
        }
    }

    public void OnFight()
    {
		// When CheckProtected returns true, it has taken over the flow, and the fight starts only
		// through CheckResult. When it returns false, the fight starts at once.
		if(MatchService.CheckProtected(delegate(MaldivesResult result) 
		{
			CheckResult(result);
		})) return;

        StartFight();
    }

    void StartFight()
    {
        // Without a selected match log item there is nothing to start, so no request is sent.
        if (MonoSingleton<GameManager>.instance.selectedMatchLogItem == null)
            return;

        RevengeService.RequestGameStart(MonoSingleton<GameManager>.instance.selectedMatchLogItem, delegate (MaldivesResult result)
        {
            if (result.isSuccess)
            {
                AudioController.Stop("BGM_Main");
                AudioController.Play("Referee_Fight");
                MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.RevengeFightMode);
            }
            else
            {
                // These two error codes each get an image popup with their own string table title
                // and description. Any other failure gets the generic server failure popup.
                if (result.errorCode == 90001)
                {
                    string title = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>,
                    Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_GoldShielderGuide_Title");
                    string desc = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>,
                    Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_GoldShielderGuide_Desc");

                    UIPopupUtil.ShowImagePopup(title, desc, ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Goldshield");
                }
                else if (result.errorCode == 90004)
                {
                    string title = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>,
                    Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_SuperShielderGuide_Title");
                    string desc = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>,
                    Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_SuperShielderGuide_Desc");

                    UIPopupUtil.ShowImagePopup(title, desc, ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Battleshield");
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }

                // After any failure, this match's revenge log entry is refreshed for the current
                // member. The selected item is read again inside the callback.
                MonoSingleton<RevengeMatchManager>.instance.RefreshRevengeMatchLog(MonoSingleton<PCDataManager>.instance.MEMBER_IDX,
                                                                    MonoSingleton<GameManager>.instance.selectedMatchLogItem.MATCH_SN);
            }
        });
    }
    public override bool DismissMode()
    {
        // Clears the searched opponent, so its data does not carry into another mode.
        MonoSingleton<GameManager>.instance.searchedData = null;
        return true;
    }
}
