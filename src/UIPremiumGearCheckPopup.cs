/*
 * Warns before a sell, upgrade, donate or dismantle action touches premium gear. OnCreate stores
 * the OK callback, picks the message whose configured type matches the intent's check type, and
 * shows the exclusive and omega counts only when they are positive. If the toggle is ticked when
 * OK is pressed, a flag is saved under the public key constant.
 */
using Champion.UI;
using MaldivesUnity;
using Marlboro;
using Marlboro.GameCustomData;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPremiumGearCheckPopup : UIPopupActivity
{
    /// <summary>
    /// Only ever set to true here, so unticking the toggle later never clears a flag already saved.
    /// </summary>
    public const string IGNORE_PREMIUM_GEAR_CHECK_POPUP_KEY = "IgnorePremiumGearCheckPopup";

    public enum GearCheckType
    {
        Sell,
        Upgrade,
        Donate,
        Dismantle
    }

    [Serializable]
    public class ContentStringKey
    {
        public GearCheckType type;
        public string stringId;
    }

    [SerializeField]
    private UILabel content = null;
    [SerializeField]
    private List<ContentStringKey> contentStringKeys = null;

    [SerializeField]
    private UILabelHelper exclusiveCountLabel = null;
    [SerializeField]
    private UILabelHelper omegaCountLabel = null;

    [SerializeField]
    private UIToggle toggle = null;

    public override void OnClose()
    {
    }

    public override void OnCreate(Intent it)
    {
        SetOnOK(it);
        SetContent(it); 
        SetGearCount(it); 
    }

    private void SetContent(Intent it)
    {
        if (content != null && it.Contains("GEAR_CHECK_TYPE"))
        {
            GearCheckType checkType = (GearCheckType)it["GEAR_CHECK_TYPE"];

            // The first entry with a matching type wins. With no match, the label keeps its prefab
            // text.
            for (int i = 0; i < contentStringKeys.Count; i++)
            {
                ContentStringKey data = contentStringKeys[i];
                if (data.type == checkType)
                {
                    content.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.stringId);
                    break;
                }
            }
        }
    }

    private void SetGearCount(Intent it)
    {
        if (exclusiveCountLabel != null && it.Contains("EXCLUSIVE_COUNT"))
        {
            int exclusiveCount = (int)it["EXCLUSIVE_COUNT"];
            // A zero or negative count hides the label instead of showing 0. A missing key leaves
            // the label as it is in the prefab.
            if (exclusiveCount > 0)
            {
                exclusiveCountLabel.gameObject.SetActive(true);
                exclusiveCountLabel.DoRefresh(exclusiveCount);
            }
            else
            {
                exclusiveCountLabel.gameObject.SetActive(false);
            }
        }

        if (omegaCountLabel != null && it.Contains("OMEGA_COUNT"))
        {
            int omegaCount = (int)it["OMEGA_COUNT"];
            if (omegaCount > 0)
            {
                omegaCountLabel.gameObject.SetActive(true);
                omegaCountLabel.DoRefresh(omegaCount);
            }
            else
            {
                omegaCountLabel.gameObject.SetActive(false);
            }
        }
    }

    public override void OnOK()
    {
        // The flag is saved before base OK runs, so it is stored even if the OK callback closes or
        // replaces this popup.
        if (toggle.value)
        {
            CommonUtil.SetBool(IGNORE_PREMIUM_GEAR_CHECK_POPUP_KEY, true);
        }

        base.OnOK();
    }
}
