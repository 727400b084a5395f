/*
 * Fills one reward-box row for a VIP entry by looking up its VipData row by id, showing it in the
 * sponsor info widget with no grade, and showing the count.
 */
using Marlboro.Xml;
using UnityEngine;
using Marlboro.Vip;

public class UIRewardBoxVipItem : MonoBehaviour
{
    [SerializeField]
    Champion.UI.Sponsor.UISponsorInfo sponsorInfo;
    [SerializeField]
    private UILabelHelper _count;

    public void Init(int vipid, int count)
    {
        VipData vipInfo = VipTable.Items[vipid];
        if (sponsorInfo != null)
        {
            sponsorInfo.Set(vipInfo, VipGradeType.VIP_GRADE_NONE);
        }

        if (_count != null)
        {
            _count.DoRefresh(count);
        }
    }
}
