/*
 * A radio button group for skill presets. Select(int) is empty, so selecting by id changes
 * nothing. SelectPresetResult takes the index from curSelected, checks only the button with that
 * ID and fires the change callback.
 */
using UnityEngine;
using MaldivesUnity;
using Evdebex.Skill;
using LitJson;
using System;

public class SkillPresetGroup : RadioButtonGroup {
    SkillPresetData curSelected = null;

    protected override void Init() {
        base.Init();
        for (int i = 0; i < cachedRadioButtons.Count; i++) {
            // Each button's check value is written back to itself.
            cachedRadioButtons[i].check = cachedRadioButtons[i].check;
        }
    }

    public override void Select(int id) {

    }

    void SelectPresetResult() {
        // curSelected must be non-null here. Example: PresetIdx 2 checks the button with ID 2 and
        // unchecks all others.
        currentID = curSelected.PresetIdx;
        for (int i = 0; i < cachedRadioButtons.Count; i++) {
            cachedRadioButtons[i].check = (currentID.Value == cachedRadioButtons[i].ID);
        }
        OnChangedCallback.Execute();
    }
    #region Skill Prest UnLock and Buy

    [Obsolete("스킬 프리셋은 모두 오픈되어 구매할 필요가 없습니다.")]
    void ProcSkillPresetUnLock() {

    }
    
    [Obsolete("스킬 프리셋은 모두 오픈되어 구매할 필요가 없습니다.")]
    void TryPurchasePreset() {

    }

    [Obsolete("스킬 프리셋은 모두 오픈되어 구매할 필요가 없습니다.")]
    void TryPurchaseAbsensePreset() {

    }
    #endregion
}
