/*
 * Shows one row of friend-search results. SetInviteInfo stores the friend record, fills the name
 * and trophy labels from formatted string-table entries, sets the nation flag, loads or clears the
 * picture, and keeps the click callback. OnItemClick later passes this row to that callback.
 */
using Marlboro;
using Marlboro.Social;
using Marlboro.StringTable;
using Evdebex.UI;
using UnityEngine;
using Marlboro.Xml;

public class FindFriendListItem : MonoBehaviour
{
    // UIs

    [SerializeField]
    private UILabel userNameLabel;

    [SerializeField]
    private UILabel trophyPointLabel;

    [SerializeField]
    private UISprite userFlag;

    [SerializeField]
    private UITexture userPicture;

    private EventDelegate onClick;

    // Fields

    [HideInInspector]
    public RCGameFriend inviteInfo { get; private set; }

    // Methods

    public void SetInviteInfo(RCGameFriend info, EventDelegate click = null)
    {
        inviteInfo = info;

        userNameLabel.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_BoxingFriends_Name", info.membername);
        trophyPointLabel.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_Trophy_Value", info.score);

        userFlag.SetFlagImage(info.nation_id);

        // An empty or missing URL sets the texture to null, so a reused row does not keep the
        // picture it showed before.
        if (string.IsNullOrEmpty(info.profile_url))
        {
            userPicture.mainTexture = null;
        }
        else
        {
            userPicture.DownloadTextureEncrypt(userPicture, info.profile_url);
        }

        // Each call replaces any earlier callback. A null callback makes OnItemClick do nothing.
        this.onClick = click;
    }

    public void OnItemClick()
    {
        if (this.onClick != null)
        {
            onClick(this);
        }
    }

    // class & delegate

    public delegate void EventDelegate(FindFriendListItem item);
}
