using System.Collections.Generic;

using UnityEngine;

using Marlboro.Tutorial;
using Marlboro.Xml;

/// <summary>
/// 튜토리얼 발동을 위한 트리거 클래스입니다.
/// 튜토리얼 대상의 오브젝트에 이 스크립트를 부착하고
/// 튜토리얼을 발동하거나 발동 시킬 대상의 OnClick 에 이 스크립트 함수를 등록합니다.
/// NexTutorial 기능을 매개변수 없이 수행함으로 순서대로 발동 되게 할 수 있습니다.
/// </summary>
public class TutorialTrigger : MonoBehaviour
{
    // ---------------------------------------------------------
    // Private
    // ---------------------------------------------------------

    private Queue<TutorialID> _tutorialIdQueue;

    // ---------------------------------------------------------
    // Public
    // ---------------------------------------------------------

    /// <summary>
    /// 트리거를 발동한다.
    /// 이미 튜토리얼을 모두 수행한 경우에는 이 클래스 컴포넌트는 제거된다.
    /// </summary>
    /// <param name="ids"></param>
    public void OnEnter(Queue<TutorialID> ids)
    {
        if (TutorialManager.Use == false)
        {
            return;
        }

        _tutorialIdQueue = ids;
        NextTutorial();
    }

    /// <summary>
    /// 메개변수 없이 순서대로 다음 튜토리얼을 수행한다.
    /// </summary>
    public void NextTutorial()
    {
        if (_tutorialIdQueue == null || _tutorialIdQueue.Count == 0)
        {
            return;
        }

        if (TutorialManager.instance.isTutorial)
        {
            return;
        }

        int tryCount = _tutorialIdQueue.Count;
        while (tryCount-- != 0)
        {
            if (_tutorialIdQueue.Count == 0)
            {
                break;
            }

            if (TutorialManager.instance.IsTutorialClear(_tutorialIdQueue.Peek()) == true)
            {
                _tutorialIdQueue.Dequeue();
            }
            else
            {
                break;
            }
        }

        if (_tutorialIdQueue.Count == 0)
        {
            Destroy(this, 0.1f);
            return;
        }
        else if (UIPopupManager.instance.CurPopup != null)
        {
            return;
        }
        else
        {
            if (TutorialManager.instance.CheckTutorial(_tutorialIdQueue.Peek()) == true)
            {
                TutorialManager.instance.Show(_tutorialIdQueue.Dequeue(), null);
            }
        }
    }
}
