/*
 * Fills one row of the pending join request list and handles accepting, rejecting and opening the
 * applicant's profile. The owning UIClanManagementWaitTab passes each request and itself to Init.
 * After ClanManager accepts or rejects the request, the row asks that tab to drop the entry and
 * refresh.
 */
using Champion.UI;
using Marlboro.GameCustomData;
using Marlboro.Xml;
using UnityEngine;

public class UIClanManagementWaitItem : MonoBehaviour
{
	public delegate void EventDelegate(UIClanManagementWaitItem item);

	private EventDelegate onClick;

	[HideInInspector]
	public Marlboro.Clan.ClanJoinHistoryInfo memberInfo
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
	private UILabelHelper _labelDesc;
	[SerializeField]
	private UILabelHelper _labelTime;
	[SerializeField]
	private UITexture _divisionMark;

	private UIClanManagementWaitTab _parent;

	/// <summary>
	/// Sets every element on each call so a reused row shows only the current request. The
	/// thumbnail falls back to the default image if its download fails.
	/// </summary>
	public void Init(Marlboro.Clan.ClanJoinHistoryInfo info, UIClanManagementWaitTab parent)
	{
		gameObject.SetActive(true);
		memberInfo = info;
		_parent = parent;
		_nameLabel.DoRefresh(info.MemberName);
		_labelDesc.DoRefresh(info.Introduction);
		_labelStarPoint.DoRefresh(info.SCORE);
		string string_url = string.Format("Textures/league{0}"
				, info.TIER_DATA
				);

		_divisionMark.SetTexture(string_url);

		_socialTexture.DownloadTextureEncrypt(this, memberInfo.ProfileImgUrl,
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
		// Elapsed time since the request's SendDate, measured from Constants.UTCNow.
		var timeString = (Constants.UTCNow - info.SendDate).ToString(StringTableExtension.EDateTimeOption.Short);
		_labelTime.DoRefresh(timeString);
	}

	public void OnJoinAccept()
	{
		// Both actions identify the request by ClanIdx and FromMemberIdx, and the row is removed
		// by FromMemberIdx only inside the callback.
		ClanManager.instance.AcceptClanMember(memberInfo.ClanIdx, memberInfo.FromMemberIdx,
		delegate ()
		{
			_parent.DeleteItem(memberInfo.FromMemberIdx);
			_parent.OnRefresh();
		});
	}

	public void OnJoInCancel()
	{
		ClanManager.instance.RejectClanMember(memberInfo.ClanIdx, memberInfo.FromMemberIdx,
		delegate ()
		{
			_parent.DeleteItem(memberInfo.FromMemberIdx);
			_parent.OnRefresh();
		});
	}

	public void OnShowUserProfile()
	{
		// Saved so a panel backup can record which applicant's profile was opened.
		ClanManager.instance.saveMemberIndx = memberInfo.FromMemberIdx;
		UIPanelManager.ShowProfilePanel(memberInfo.FromMemberIdx);
	}
}
