/*
 * Fills one row of the clan member list from a ClanMemberInfo. SetClanInfo shows the row and
 * writes the thumbnail, flag, tier mark, labels and last-login text. It compares the member index
 * with the local player and the clan master held by singletons to choose the markers. The click
 * callback is stored last and is invoked only by OnItemClick.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro;
using Marlboro.Clan;
using Marlboro.Xml;
using MaldivesUnity;
using MaldivesUnity.Util;
using Champion.UI;
using Clan = Marlboro.Clan;

// 유저 보유 정보

public class UIClanMemberListItem : MonoBehaviour
{
    /// <summary>
    /// A row passes itself to the callback, so the listener can read memberInfo from the row that
    /// was clicked.
    /// </summary>
    public delegate void EventDelegate(UIClanMemberListItem item);
    private EventDelegate onClick;
    
    [HeaderAttribute("User Info")]
    [SerializeField] protected UITexture _socialTexture;
    [SerializeField] protected UISprite _flagSprite;
    [SerializeField] protected UILabelHelper _nameLabel;
    [SerializeField] protected UILabelHelper _noticeLabel;
    
    [SerializeField] private UITexture _clanMark;
    [SerializeField] private UILabelHelper _labelStarPoint;
    [SerializeField] private UILabelHelper _labelHappyPoint;
    [SerializeField] private GameObject _masterMark;
    [SerializeField] private UILabelHelper _labelLastConnectTime;
    [SerializeField] private GameObject _myMark;

    //texture load path
    private readonly string ClanMarkPath = "Textures/";
    
    [HideInInspector]
    public ClanMemberInfo memberInfo { get; private set; }
    public void SetClanInfo(ClanMemberInfo info, EventDelegate click = null)
    {
        gameObject.SetActive(true);

        this.memberInfo = info;
        
        // The download runs asynchronously. Only a failed download writes to the texture here,
        // replacing it with the default thumbnail.
        _socialTexture.DownloadTextureEncrypt(this, this.memberInfo.ThumbnailUrl, (result, texture) =>
        {
            if (result.isSuccess == false)
            {
                _socialTexture.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail; //no texture
            }
        });
        
        _flagSprite.SetFlagImage(this.memberInfo.Country);
        
        // The tier value is appended to "Textures/league"; for example, a TIER_DATA of 3 gives
        // "Textures/league3".
        string tiler_tex_path = string.Format("Textures/league{0}", this.memberInfo.TIER_DATA);
        _clanMark.SetTexture(tiler_tex_path);
        if (_nameLabel != null)
            _nameLabel.DoRefresh(this.memberInfo.Name);
        if (_noticeLabel != null)
            _noticeLabel.DoRefresh(this.memberInfo.Introduction);
        if (_labelStarPoint != null)
            _labelStarPoint.DoRefresh(this.memberInfo.SCORE);
        if (_labelHappyPoint != null)
            _labelHappyPoint.DoRefresh(this.memberInfo.DONATION_POINT);

        // Elapsed time since the member last played. It is formatted with the localized login-time
        // template.
        var gap = CommonUtil.UTCNow - this.memberInfo.LastPlayTime;
        string lastConnetTime = string.Format(BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Clan_MemberListItem_LoginTime"),
            StringTableExtension.ToString(gap, 1));
        if (_labelLastConnectTime != null)
        {
            // The local player's own row shows an empty last-login text.
            if (info.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
            {
                _labelLastConnectTime.DoRefresh(string.Empty);
            }
            else
            {
                _labelLastConnectTime.DoRefresh(lastConnetTime);
            }
        }
            
        // Both markers are recomputed on every call, because the scroll view reuses rows for
        // different members.
        _masterMark.SetActive(info.MemberIdx == MonoSingleton<ClanManager>.instance.clanInfo.MasterMemberIdx);
        _myMark.SetActive(info.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
        
        // A null click leaves the row unresponsive, because OnItemClick checks for null before
        // invoking.
        this.onClick = click;
    }

    public void OnItemClick()
    {
        if (this.onClick != null)
            this.onClick(this);
    }

    public void OnShowUserProfile()
    {
        UIPanelManager.ShowProfilePanel(memberInfo.MemberIdx);
    }
}
