/*
 * Difficulty picker that moves an outline onto the chosen level item. Init numbers the items,
 * wires their click callbacks and marks the given difficulty. A click moves the outline and
 * reports the item's level through onSelectMission, while OnMissionChanged only moves the outline.
 */
using Marlboro.Npc;
using Marlboro.Xml;
using System;
using UnityEngine;

public class UIMissionSelector : MonoBehaviour
{
    #region ui

    [SerializeField] private UIGroupLevelItem[] _groupLevelItems;

    [SerializeField]
    private UISprite _selectMark;

    [SerializeField]
    private Transform _outLine;

    #endregion

    #region field

    public Action<int> onSelectMission;

    #endregion


    public void Init(int selectDifficulty)
    {
        // Items are numbered one after another from the table's minimum difficulty, so a minimum
        // of 1 with five items gives levels 1 to 5.
        int cnt = ArcadeNpcTable.Instance.difficultyMin;

        for (int i = 0; i < _groupLevelItems.Length; i++)
        {
            _groupLevelItems[i].init(cnt);
            _groupLevelItems[i].onSelectItem = OnSelectMission;
            cnt += 1;
        }

        SelectMission(selectDifficulty);

        StopAllCoroutines();
    }

    public void OnMissionChanged(int level)
    {
        SelectMission(level);
    }

    private void OnSelectMission(UIGroupLevelItem item)
    {
        SelectMission(item);

        if (onSelectMission != null) onSelectMission(item.Level);
    }
    
    private void SelectMission(int level)
    {
        // Levels map to index level - 1, so level 3 selects the third item; levels past the last
        // item are ignored.
        int idx = level - 1;
        if (idx >= _groupLevelItems.Length) return;

        UIGroupLevelItem item = _groupLevelItems[idx];
        if (item == null) return;

        SelectMission(item);
    }

    private void SelectMission(UIGroupLevelItem item)
    {
        if (_outLine == null) return;

        // The outline is moved under the item and centred on it, so it follows that item's
        // position.
        _outLine.parent = item.transform;
        _outLine.localPosition = Vector3.zero;
    }
}
