/*
 * Fills a group's info panel: loads its mark texture from the Textures folder plus the given name,
 * shows name, notice and score, shows the member count next to the table's member limit, and shows
 * "-" when the rank is 0.
 */
using UnityEngine;
using Champion.UI;
using Marlboro.Xml;
using Marlboro.GameCustomData;

public class UIClanInfo : MonoBehaviour {

    public UITexture _clanPic;
    public UILabelHelper _clanName;
    public UILabelHelper _autoJoin;
    public UILabelHelper _memberCount;
    public UILabelHelper _notice;
    public UILabelHelper _score;
    public UILabelHelper _rank;

    private readonly string ClanMarkPath = "Textures/";

    public void SetClanInfo(string picName, string clanName, int memberCount, string notice, long score, long rank)
    {

        int maxMemberCnt = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();

        _clanPic.SetTexture(ClanMarkPath + picName);
        _clanName.DoRefresh(clanName);
        _memberCount.DoRefresh(memberCount, maxMemberCnt);
        _notice.DoRefresh(notice);
        _score.DoRefresh(score);

        if(rank == 0)
            _rank.DoRefresh("-");
        else
            _rank.DoRefresh(rank);
    }
}
