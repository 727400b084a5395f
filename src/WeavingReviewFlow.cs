/*
 * Tutorial step that shows the progress panel with a string-table message formatted from the
 * weaving count and 3.
 */
using UnityEngine;
using Evdebex;

public class WeavingReviewFlow : TutorialBase {

    public void OnCurrentWeavingAttackCount(int count)
    {
        TutorialUI.instance.ProgressInfoActive(true);
        TutorialUI.instance.ProgressInfo(Marlboro.StringTable.StringTable.Instance.Format("Tutorial_Guide_011_MS_001", count, 3));
    }
}
