/*
 * An abuse-check popup. On create it fills the description text, hides all webview widgets, and
 * starts a coroutine that shows the minutes and seconds left until GameManager's restart time,
 * refreshed once a second. When the countdown reaches zero, it resets the controller, replaces the
 * description with the reset guide, and stops. Closing shows the webviews again. Cancel behaves
 * like OK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Marlboro.Constants;
using Marlboro.Xml;
using Marlboro.StringTable;
using Evdebex.UI;
using MaldivesUnity;

public class UIAbusePopup : UIPopupActivity
{
    /// <summary>
    /// 팝업의 위치는 화면 안에서 최대한 위로 올린다.
    /// </summary>
    private static Vector3 popupPosition = new Vector3(0, 0, -1000f);
    /// <summary>
    /// 배경검은 화면
    /// </summary>
    private static Vector3 backgroundPosition = new Vector3(0, 0, -990f);
    /// <summary>
    /// 팝업 내용
    /// </summary>
    [SerializeField] private UILabel _descText;

    [SerializeField] private UILabel _remainTime;
    [SerializeField] private GameObject _timer;

    public override void OnCreate(Intent it)
    {
        _descText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AbuseCheckGuide_Desc");
        UIWebviewWidget.HideAll();
        StartCoroutine("UpdateRemainTime");
    }

    public override void OnClose()
    {
        UIWebviewWidget.ShowAll();
    }

    public override void OnCancel()
    {
        OnOK();
    }

    public override void OnOK()
    {
        base.OnOK();
        // The restart decision is read before ResetAbuse runs, so it reflects the state from
        // before the reset.
        bool isRestart = GameManager.instance.CheckAbuseRestart() ;
        GameManager.instance.ResetAbuse();
        if (isRestart)
        {
            MaldivesUnityController.Instance.Restart();
        }
    }

    IEnumerator UpdateRemainTime()
    {
        while (true)
        {
            int remainMinutes = 0;
            int remainSeconds = 0;
            var restartTime = GameManager.instance.GetAbuseRestartTime();
            // Seconds left, measured against TimeEx's wall-clock counter and clamped at 0, so the
            // equality test below can end the loop.
            double remainTime = System.Math.Max(restartTime - TimeEx.realtimeSinceStartup, 0);
            // The timer is shown only while the AbuseCheckType constant is above 0.
            _timer.SetActive(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.AbuseCheckType] > 0f);

            if (remainTime > 0)
            {
                // For example, 125.7 seconds left gives 2 minutes and floor(125.7 − 120) = 5
                // seconds.
                remainMinutes = (int)System.Math.Floor(remainTime / 60);
                remainSeconds = (int)System.Math.Floor(remainTime - remainMinutes * 60);
            }
            
            _remainTime.text = string.Format(
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AbuseCheckGuide_TimeGuide")
                , remainMinutes, remainSeconds);
            if (remainTime == 0)
            {
                MaldivesUnityController.Instance.Reset();
                _descText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_AbuseCheckResetGuide_Desc", BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.AbuseResetTime]);
                yield break;
            }
            
			yield return MonoBehaviorEx.WaitForRealSeconds(this, 1);
        }
    }
}
