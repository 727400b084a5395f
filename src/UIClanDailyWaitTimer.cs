/*
 * Shows a countdown to the next daily reward, refreshed once a second while the object is enabled.
 * Enabling starts the loop by name, and disabling stops every coroutine on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Xml;
using Marlboro.GameCustomData;
using MaldivesUnity.Util;
using Marlboro.StringTable;

public class UIClanDailyWaitTimer : MonoBehaviour
{
    [SerializeField] UILabelHelper _label;

    void OnEnable()
    {
        StartCoroutine("UpdateTick");
    }

    IEnumerator UpdateTick()
    {
        while (true)
        {
            long seconds = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetNextDailyReward(CommonUtil.UTCNow);
            // The seconds are truncated to int before the TimeSpan shown in the label is built.
            System.TimeSpan time = new System.TimeSpan(0, 0, (int)seconds);
            if (_label != null)
            {
                _label.DoRefresh(time.ToString(2));
            }
            yield return new WaitForSeconds(1);
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}
