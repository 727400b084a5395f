/*
 * Shows GetGloveCost over PCDataManager's GloveCost in a label. The label is refreshed on enable
 * and through the OnRefresh service attribute. OnCostInfo opens the cost-over popup with the
 * current cost.
 */
using UnityEngine;

using MaldivesUnity;
using UnityEngine.SocialPlatforms;

public class UIGloveCost : MonoBehaviour
{
    [SerializeField]
    private UILabel _costLabel;

    private void OnEnable()
    {
        OnRefresh();
    }

    [MaldivesService(eMaldivesService.OnRefresh)]
    public void OnRefresh()
    {
        _costLabel.text = string.Format("{0} / {1}", GameItemManager.instance.GetGloveCost(), PCDataManager.instance.GloveCost);
    }

    public void OnCostInfo()
    {
        UIPopupUtil.ShowCostOverPopup(true, GameItemManager.instance.GetGloveCost());
    }
}
