using Champion;
using Champion.SceneManagement;
using Champion.UI;
using System.Collections.Generic;
using UnityEngine;
using WellFired;

/// <summary>
/// Keeps the intent it receives and, when the next scene change ends, passes it to each NPC target
/// that carries the popup caller component, then unsubscribes.
/// </summary>
public class UIGearGradeUpEffectPanel : UIPanelActivity
{
    private Intent _context = null;

    public override void OnEnter()
    {
        MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
    }

    private void OnSceneChangeEnd(GameSceneData data)
    {
        List<GameObject> objList = MonoSingleton<GameManager>.instance.sceneManager.GetTargetObjects(TargetTag.NPC);
        if (objList != null)
        {
            CallGearGradeUpPopup script = null;
            foreach (GameObject oneById in objList)
            {
                script = oneById.GetComponent<CallGearGradeUpPopup>();
                if (script != null)
                {
                    script.SetPopupData(_context);
                }
            }
        }
        // Unsubscribing here makes the hand-off happen only once per OnEnter.
        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
    }

    public override void HandleContext(Intent it)
    {
        _context = it;
    }
}
