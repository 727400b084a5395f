/*
 * Draws one row of the season rank reward list. AddRankSeasonCycleRewardData adds a list position
 * and a rank range to a season reward row. SetInfo chooses the layout and rank label from those
 * fields and fills up to three reward slots.
 */
using System.Collections.Generic;
using Champion.UI;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Clan;

public class AddRankSeasonCycleRewardData : SeasonCycleRewardData
{
    /// <summary>
    /// Position in the popup's list; 0 selects the single layout, and every other value selects the
    /// multi layout.
    /// </summary>
    public int         index;
    /// <summary>
    /// True when the range covers one rank, so the label shows only rankMin.
    /// </summary>
    public bool        isOnce;
    /// <summary>
    /// Inclusive bounds of the ranks this reward covers.
    /// </summary>
    public int         rankMin;
    public int         rankMax;
}

public class UIClanInfoSeasonRewardItem : MonoBehaviour
{
    [SerializeField]
    GameObject[] _objReward;

    [SerializeField]
    UILabel _labelRank;

    [SerializeField]
    GameObject _objSingle;
    [SerializeField]
    GameObject _objMulti;

    [SerializeField]
    UILabel _labelReward01;
    [SerializeField]
    UITexture _textureReward01;

    [SerializeField]
    UILabel _labelReward02;
    [SerializeField]
    UITexture _textureReward02;

    [SerializeField]
    UILabel _labelReward03;
    [SerializeField]
    UITexture _textureReward03;

    public void SetInfo(AddRankSeasonCycleRewardData data, EventDelegate click = null)
    {
        gameObject.SetActive(true);
        
        _objSingle.SetActive(data.index == 0);
        _objMulti.SetActive(data.index != 0);

        // A one-rank range uses the single-rank text with rankMin, e.g. "1"; otherwise the range
        // text gets both bounds, e.g. 2 and 3.
        if(data.isOnce)
        {
            _labelRank.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanSeasonRankRewardInfo_RewardRankRange_Singleness"), data.rankMin);
        }
        else
        {
            _labelRank.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanSeasonRankRewardInfo_RewardRankRange_Range"), data.rankMin, data.rankMax);
        }

        _labelReward01.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.RewardString1);
        // Each slot gets its text from the string table and its texture from Resources.
        _textureReward01.mainTexture = (Texture)Resources.Load(data.RewardImg1);
        // The slot is shown only when its image path is non-empty, so empty reward columns stay
        // hidden.
        _objReward[0].SetActive(!string.IsNullOrEmpty(data.RewardImg1));

        _labelReward02.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.RewardString2);
        _textureReward02.mainTexture = (Texture)Resources.Load(data.RewardImg2);
        _objReward[1].SetActive(!string.IsNullOrEmpty(data.RewardImg2));

        _labelReward03.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.RewardString3);
        _textureReward03.mainTexture = (Texture)Resources.Load(data.RewardImg3);
        _objReward[2].SetActive(!string.IsNullOrEmpty(data.RewardImg3));
    }
}
