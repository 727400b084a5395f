/*
 * Fills one reward-box row from a BoxData: tier, localized name and item-count text, box image,
 * and one reward column per configured slot. A separate call swaps the background to mark the
 * current tier.
 */
using System.Collections.Generic;
using UnityEngine;
using Champion.UI;
using Marlboro.Box;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Clan;
using Marlboro.Rewards;

public class UIClanRewardScrollItem : MonoBehaviour
{
    [SerializeField] private GameObject _enableBG;
    [SerializeField] private GameObject _disableBG;
    [SerializeField] private UITexture _rewardBoxImg;
    [SerializeField] private UILabelHelper _labelTier;
    [SerializeField] private UILabelHelper _labelItemCount;
    [SerializeField] private UILabelHelper _labelName;
    /// <summary>
    /// Column i receives the box's rate group i, so the number of slots set in the inspector
    /// decides how many rate groups are shown.
    /// </summary>
    [SerializeField] private List<UITimeBoxRewardColumn> listReward = new List<UITimeBoxRewardColumn>();

    public void SetContentUI(BoxData boxData)
    {
        if (boxData == null) return;
        _labelTier.DoRefresh(boxData.BoxTier);
        _labelName.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(boxData.BoxName));
        _labelItemCount.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(boxData.Info_B_Value));
        _rewardBoxImg.SetTexture(boxData.BoxImage);
        if (boxData != null) {
            for (int i = 0; i < listReward.Count; i++) {
                listReward[i].SetRewardColumn(boxData.GetRateGroup(i));
            }
        }
    }

    /// <summary>
    /// Exactly one of the two backgrounds is active at a time.
    /// </summary>
    public void SetBackGround(bool active)
    {
        _enableBG.SetActive(active);
        _disableBG.SetActive(!active);
    }
}
