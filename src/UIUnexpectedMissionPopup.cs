/*
 * Fills a popup for the current unexpected mission and spawns its host character. OnCreate reads
 * the mission status from MatchService and uses it to look up two rows: the unexpected-mission
 * row, keyed by difficulty group and mission index, and the NPC mission row, keyed by the same
 * index. From these it writes the description, bonus reward lines and summary into labels. The
 * start callback taken from the Intent runs only from OnGameStart, after the popup has closed
 * itself. GetMissionDesc is static so other screens can build the same text.
 */
using UnityEngine;

using Marlboro;
using Marlboro.Constants;
using Marlboro.Shop;
using Marlboro.StringTable;
using Marlboro.Npc;
using Marlboro.NpcMission;
using Marlboro.Xml;
using Marlboro.Vip;
using Marlboro.UnexpectedMission;

/// <summary>
/// 돌발 미션 - 시작
/// </summary>
public class UIUnexpectedMissionPopup : UIPopupActivity
{
    [SerializeField] private UILabel _missionDescLabel;
    [SerializeField] private UILabel _rewardDescLabel;

    [SerializeField] private UILabel _summaryLabel;
    [SerializeField] private GameObject parentObj;

	private UIPopupActivity.OnClickAction _onGameStart;

	public override void OnCreate(Intent it)
	{
		// Stored for OnGameStart; a null value is allowed and only skips the call there.
		_onGameStart = (UIPopupActivity.OnClickAction)it["ON_GAME_START"];

		UnexpectedMissionStatus missionStatus = MatchService.GetUnexpectedMissionStatus();
        if (missionStatus != null)
        {
            // The key pairs DifficultGroup with NpcMission_Idx, so the same NPC mission can carry
            // different bonuses per difficulty.
            UnexpectedMissionData unexpectedMissionData = BaseTable<System.Collections.Generic.KeyValuePair<byte, System.Int32>, UnexpectedMissionData, UnexpectedMissionContainer, UnexpectedMissionTable>.Items[new System.Collections.Generic.KeyValuePair<byte, System.Int32>(missionStatus.DifficultGroup, missionStatus.NpcMission_Idx)];
            NpcMissionData npcMissionData = BaseTable<System.Int32, NpcMissionData, NpcMissionContainer, NpcMissionTable>.Items[missionStatus.NpcMission_Idx];
            _missionDescLabel.text = GetMissionDesc(npcMissionData, false);

            string rewardLabel = string.Empty;
            // The rate is a bonus over the base, shown as a total percent: a rate of 0.25 gives
            // (1.0 + 0.25) * 100 = 125, and the cast to int drops any fraction.
            if (unexpectedMissionData.RewardLootRate > 0.0f)
            {
                rewardLabel += BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_UnexpectedMission_RewardLoot", (int)((1.0f + unexpectedMissionData.RewardLootRate) * 100));
            }
            if (unexpectedMissionData.RewardTrophyRate > 0.0f)
            {
                // A line break is added only when a loot line already exists, so a trophy line on
                // its own has no leading blank line.
                if (rewardLabel.Length > 0)
                {
                    rewardLabel = string.Format("{0}{1}", rewardLabel, "\n");
                }
                rewardLabel += BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_UnexpectedMission_RewardTrophy", (int)((1.0f + unexpectedMissionData.RewardTrophyRate) * 100));
            }
            // When both rates are zero or below, the label is set to an empty string.
            _rewardDescLabel.text = rewardLabel;

            _summaryLabel.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(npcMissionData.SummaryStringID);
        }

        // The character is created even when there is no mission status, so the host still appears
        // on an empty popup.
        if (parentObj != null)
        {
            GameObject obj = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01", parentObj);
            if (obj != null)
            {
                obj.transform.localScale = new Vector3(10, 10, 1f);
                // The 180 degree turn about Y makes the animation face the other way.
                obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                Mesh2DAnimation mesh = obj.GetComponent<Mesh2DAnimation>();
                if (mesh != null)
                {
                    mesh.SetActiveMouth(false);
                }
            }
        }
	}

	public void OnGameStart()
	{
        // The popup is closed through OnOK before the callback runs, so the game start happens
        // with this popup already dismissed.
        OnOK();

		if (_onGameStart != null)
		{
			_onGameStart();
		}
	}

	public override void OnClose(){}
	public override void OnCancel(){}

    /// <summary>
    /// Uses the in-game string ID when isInGameString is true. Only Food_Only missions pass
    /// MissionValue into the format; every other type is a plain string lookup.
    /// </summary>
    public static string GetMissionDesc(NpcMissionData npcMissionData, bool isInGameString)
    {
        string descStringID = npcMissionData.DescStringID;
        if (isInGameString)
        {
            descStringID = npcMissionData.MissionInGameStringID;
        }

        NpcMissionType npcMissionType = npcMissionData.MissionType;
        switch (npcMissionType)
        {
            case NpcMissionType.Food_Only:
                return BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(descStringID, npcMissionData.MissionValue);
            default:
                return BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(descStringID);
        }
    }
}
