/*
 * Fills one row of a clan ranking list from a ClanInfo. SetClanInfo writes the clan mark, rank,
 * points, name, notice and member count, and sets a rank icon only for ranks 1 to 3. OnClanInfo
 * opens the clan info popup for this row's clan.
 */
using UnityEngine;
using Marlboro.Clan;
using Marlboro.Xml;
using Marlboro.GameCustomData;
using Champion.UI;

public class UIClanRankListItem : MonoBehaviour
{
    public delegate void EventDelegate(UIClanRankListItem item);
    private EventDelegate onClick;

    [SerializeField]
    private UISprite _rankMark;
    [SerializeField]
    private UILabelHelper _rankLabel;

    [SerializeField]
    private UITexture _clanMark;
    [SerializeField]
    private UILabelHelper _clanNameLabel;
    [SerializeField]
    private UILabelHelper _clanPointLabel;
    [SerializeField]
    private UILabelHelper _clanDescLabel;
    [SerializeField]
    private UILabelHelper _memberCountLabel;

    [HideInInspector]
    public ClanInfo info { get; private set; }

    public void SetClanInfo(ClanInfo clanInfo, EventDelegate click = null)
    {
        gameObject.SetActive(true);

        info = clanInfo;

        // The mark texture path is ClanManager's mark path followed by the clan's symbol mark id.
        string tiler_tex_path = string.Format("{0}{1}", MonoSingleton<ClanManager>.instance.ClanMarkPath, info.SymbolMarkId);
        _clanMark.SetTexture(tiler_tex_path);

        //順位圏外
        _rankLabel.DoRefresh(info.ClanRank);
        // The sprite is reset first because rows are reused; otherwise a row that once showed
        // ranks 1 to 3 would keep its icon.
        _rankMark.spriteName = "None";

        // Ranks 1, 2 and 3 get an icon name from Constants. Higher ranks keep "None".
        if(info.ClanRank <= 3)
        {//1,2,3위만
            string iconName = Constants.GetRankingIconName((int)clanInfo.ClanRank);
            _rankMark.spriteName = iconName;
        }
        

        _clanPointLabel.DoRefresh(info.ClanPoint);
        _clanNameLabel.DoRefresh(info.Name);
        _clanDescLabel.DoRefresh(info.Notice);

        int maxNum = BaseTable<int, Marlboro.GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
        // The member count is shown against the maximum from the custom game data table.
        _memberCountLabel.DoRefresh(info.MemberCount, maxNum);

        this.onClick = click;
    }

    public void OnItemClick()
    {
        if (this.onClick != null)
            this.onClick(this);
    }

    public void OnClanInfo()
    {
        string popupName = "ClanInfoPopup";
        // The popup is not opened a second time while it is already showing.
        if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName) == false)
        {
            Intent intent = new Intent();
            intent.AddIntentData("CLAN_IDX", info.ClanIdx);
            intent.AddIntentData("CLAN_INFO", info);
            UIPopupUtil.ShowPopup(popupName, intent, true);
        }
    }
}
