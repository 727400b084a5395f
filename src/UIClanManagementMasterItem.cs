/*
 * Fills one row of the clan member list on the master management tab and handles its buttons. The
 * owning UIClanManagementMasterTab calls Init for each recycled row with a member entry and
 * itself, and the row calls back into that tab after expelling a member. The master's own row
 * hides the action buttons and last-play time and shows a master mark instead. Appointing a new
 * master and expelling a member each go through a confirm popup before ClanManager is asked to
 * act.
 */
using Champion.UI;
using Marlboro.Xml;
using Marlboro.GameCustomData;
using UnityEngine;

public class UIClanManagementMasterItem : MonoBehaviour
{
	public delegate void EventDelegate(UIClanManagementMasterItem item);

	private EventDelegate onClick;

	[HideInInspector]
	public Marlboro.Clan.ClanMemberInfo memberInfo
	{
		get;
		private set;
	}

	[Header("User Info")]
	[SerializeField]
	protected UITexture _socialTexture;
	[SerializeField]
	protected UISprite _flagSprite;
	[SerializeField]
	protected UILabelHelper _nameLabel;
	[SerializeField]
	private UILabelHelper _labelStarPoint;
	[SerializeField]
	private UILabelHelper _labelHappyPoint;
	[SerializeField]
	private UILabelHelper _labelDesc;
	[SerializeField]
	private UILabelHelper _labelTime;
	[SerializeField]
	private UITexture _divisionMark;
	[SerializeField]
	private GameObject _masterMark;
	[SerializeField]
	private GameObject _btnObject;

	private UIClanManagementMasterTab _parent;

	/// <summary>
	/// Runs again each time the scroll view reuses this row. Every element is set on each call,
	/// both visibility branches included, so nothing from the previous member remains.
	/// </summary>
	public void Init(Marlboro.Clan.ClanMemberInfo info, UIClanManagementMasterTab parent)
	{
		gameObject.SetActive(true);
        memberInfo = info;
        _parent = parent;
		if (info.MemberIdx == ClanManager.instance.clanInfo.MasterMemberIdx)
		{
			_masterMark.SetActive(true);
			_btnObject.SetActive(false);
		}
		else
		{
			_masterMark.SetActive(false);
			_btnObject.SetActive(true);
		}

		_nameLabel.DoRefresh(info.Name);
		_labelDesc.DoRefresh(info.Introduction);
		_labelStarPoint.DoRefresh(info.SCORE);
		_labelHappyPoint.DoRefresh(info.DONATION_POINT);
		// The division texture path is "Textures/league" followed directly by TIER_DATA.
		string string_url = string.Format("Textures/league{0}"
				, info.TIER_DATA
			);
		_divisionMark.SetTexture(string_url);

		// The thumbnail loads asynchronously; if the download fails, the default thumbnail from
		// Constants is shown.
		_socialTexture.DownloadTextureEncrypt(this, memberInfo.ThumbnailUrl, 
		delegate
		(
			MaldivesUnity.MaldivesResult result
			, Texture2D texture
		)
		{
			if (!result.isSuccess)
			{
				_socialTexture.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
			}
		});
		_flagSprite.SetFlagImage(memberInfo.Country);
		// 마지막 플레이 시간 출력
		var timeString = (Constants.UTCNow - memberInfo.LastPlayTime).ToString(StringTableExtension.EDateTimeOption.Short);
		// The label text is the time elapsed since LastPlayTime, measured from Constants.UTCNow,
		// so LastPlayTime is taken as UTC. The label is hidden on the master's row.
		_labelTime.gameObject.SetActive(info.MemberIdx == ClanManager.instance.clanInfo.MasterMemberIdx ? false : true);
		_labelTime.DoRefresh(timeString);
	}

	public void OnChangeMaster()
	{
        var title = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_ClanMasterAppoinmentGuide_Title");
        var contents = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_ClanMasterAppoinmentGuide_Desc");
        UIPopupUtil.ShowCommonPopup(title
			, contents
			, true
			, delegate ()
			{
				// After the server changes the master, the callback goes to ClanMainMode rather
				// than refreshing this list.
				ClanManager.instance.ChangeClanMaster(memberInfo.MemberIdx, delegate ()
				{
					GameManager.instance.Goto(Champion.SceneManagement.GameSceneType.ClanMainMode);
				});
            }
			, null
			, BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_ClanMasterAppoinmentGuide_Button_Appointment")
			);
    }

	public void OnDeleteMember()
	{
		var title = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_WarningClanMemberBan_Title");
		// The warning text receives the member's DONATION_POINT as its format argument.
		var contents = string.Format(BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_WarningClanMemberBan_Desc")
            , memberInfo.DONATION_POINT);
        UIPopupUtil.ShowCommonPopup(title
            , contents
            , true
            , delegate ()
			{
				ClanManager.instance.ExpelClanMember(memberInfo.MemberIdx, delegate ()
				{
					// The tab rebuilds its sorted list first, then OnRefresh reinitializes the
					// scroll view with the new count; in the reverse order the view would redraw
					// the old rows.
					_parent.DeleteMember(memberInfo.MemberIdx);
					_parent.OnRefresh();
				});
			}
			, null
			, null
            , null
        );
    }

	public void OnShowUserProfile()
	{
		// saveMemberIndx is what UIClanManagementPanel.Backup stores, so a restored panel can
		// scroll the list back to this member.
		ClanManager.instance.saveMemberIndx = memberInfo.MemberIdx;
		UIPanelManager.ShowProfilePanel(memberInfo.MemberIdx);
	}
}
