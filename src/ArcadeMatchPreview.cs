/*
 * Shows the arcade-mode match details for the NPC currently selected in the Npc singleton: its
 * difficulty label, its group and stage, the stamina cost and an info text. Init shows this
 * component, hides every listed object and fills the labels once. Close hides the component and
 * shows those objects again, so the two calls are meant to be used as a pair.
 */
using System.Collections.Generic;
using Marlboro.StringTable;
using Marlboro.Npc;

using Marlboro.Xml;

using UnityEngine;

/// <summary>
/// 다이나믹 매치에서 각 모드의 경기 정보를 표시하기 위한 컴포넌트
/// </summary>
public class ArcadeMatchPreview : MonoBehaviour, IMatchPreview
{
    #region UI
    [SerializeField]
    private UILabel _groupName;
    [SerializeField]
    private UILabelHelper _stageName;
    [SerializeField]
    private UILabelHelper _stamina;
    [SerializeField]
    private UILabel _opponentInfo;
    /// <summary>
    /// Objects hidden while this preview is open and shown again by Close; null entries are skipped
    /// in both places.
    /// </summary>
    [SerializeField]
    private List<GameObject> _disableObject = new List<GameObject>();
    #endregion

    //methods
    public void Init()
    {
        gameObject.SetActive(true);

        foreach (var obj in _disableObject)
        {
            if (obj != null)
                obj.SetActive(false);
        }

        InitUI();
    }

    public void Close()
    {
        gameObject.SetActive(false);

        foreach (var obj in _disableObject)
        {
            if (obj != null)
                obj.SetActive(true);
        }
    }
    /// <summary>
    /// The search state is ignored, so the arcade preview does not change while searching.
    /// </summary>
    public void UpdateUI(OpponentSearchState searchState) { }
    private void InitUI()
    {
        // 정보 UI 초기화, 한 번만 불림
        NpcCharacterData _selectedNpc = MonoSingleton<Npc>.instance.selected;
        // If there is no selected NPC, or no group for it below, every label keeps its previous
        // content.
        if (null == _selectedNpc)
        {
            return;
        }

       NpcGroupData npcGroupData = ArcadeNpcTable.Instance.GetOpponentGroup(_selectedNpc.npcID);
        if (npcGroupData == null) return;

        if (_groupName != null)
        {
            // The key ends in the group's difficulty, so difficulty 3 reads the Lv3 string.
            string levelStringId = string.Format("Scene_ArcadeNpcSelect_DifficultGuide_Lv{0}", npcGroupData.Difficult);
            _groupName.text = StringTable.Instance.GetItem(levelStringId);
        }

        if (_stageName != null)
        {
            string groupName = StringTable.Instance.GetItem(npcGroupData.GroupNameID);
            int stageNumber = 0;
            npcGroupData.GetStageNumber(_selectedNpc.npcID, out stageNumber);
            _stageName.DoRefresh(npcGroupData.GroupID, stageNumber, groupName);
        }

        if (_stamina != null)
        {
            // The stamina cost comes from the Npc singleton's arcade data, not from the group.
            _stamina.DoRefresh(MonoSingleton<Npc>.instance.arcadeNpcData.RequireAP);
        }


        if (_opponentInfo != null)
        {
            string key = string.Format("Scene_ArcadeMatchReady_NpcInfo_{0}", _selectedNpc.npcID);

            _opponentInfo.text = StringTable.Instance.GetItem(key);
        }
    }


    public void OnHelpBtnClick()
    {
        UIPopupUtil.ShowHelpPopup(HelpPopupType.OpponentArcade, true);
    }


}
