/*
 * Shows one pending friend invite with name, trophy score, flag and picture, and passes the row to
 * an optional click delegate; the row's inviteInfo holds the invite.
 */
using UnityEngine;
using UnityEngine.Networking;
using Marlboro.Social;

public class InviteInboxListItem : MonoBehaviour
{
	[UnityEngine.SerializeField]
	private UILabel userNameLabel;
	[UnityEngine.SerializeField]
	private UILabel trophyPointLabel;
	[UnityEngine.SerializeField]
	private UISprite userFlag;
	[UnityEngine.SerializeField]
	private UITexture userPicture;
	public delegate void EventDelegate(InviteInboxListItem item);

	[HideInInspector]
	public FriendInviteInfo inviteInfo { get; private set; }

	private EventDelegate onClick;

	public void SetInviteInfo(FriendInviteInfo info, EventDelegate click=null)
	{
		inviteInfo = info;

		this.userNameLabel.text = Language.instance.Format("Scene_Social_BoxingFriends_Name", info.membername);
		this.trophyPointLabel.text = Language.instance.Format("Scene_Social_Trophy_Value", info.score);
		this.userFlag.SetFlagImage(info.nation_id);

		// With an empty URL the picture is left as it was, so a reused row can still show an
		// earlier image.
		if (!string.IsNullOrEmpty(info.profile_img_url))
			this.SetThumbnailImage(userPicture, info.profile_img_url);


		this.onClick = click;
	}

	public void OnItemClick()
	{
		if (onClick != null)
			onClick(this);
	}
}
