/*
 * Shows only the box for the clan's current donation level: all boxes are hidden, then level n
 * shows element n-1, and level 0 shows the first element like level 1.
 */
using UnityEngine;
using Marlboro.Clan;
using Marlboro.Xml;

public class RightBunny : MonoBehaviour
{
    public GameObject[] _box;
    public void ChangeBox()
    {
        int currLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)MonoSingleton<ClanManager>.instance.clanInfo.DonationPoint);
        for (int i = 0; i < _box.Length; i++)
        {
            _box[i].SetActive(false);
        }
        if (currLevel == 0)
        {
            _box[0].SetActive(true);
        }
        else
        {
            int index = currLevel - 1;
            _box[index].SetActive(true);
        }
    }
}
