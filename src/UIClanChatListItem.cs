/*
 * Fills one clan chat row from a ClanChatInfo. The sender Id, message and elapsed time go into two
 * label sets, and only the background for either the local player's messages or another member's
 * messages is shown.
 */
using Marlboro.Clan;
using System;
using UnityEngine;

public class UIClanChatListItem : MonoBehaviour
{
    [SerializeField]
    private UILabelHelper _name;
    [SerializeField]
    private UILabelHelper _time;
    [SerializeField]
    private UILabelHelper _text;
    [SerializeField]
    private UILabelHelper _otherName;
    [SerializeField]
    private UILabelHelper _otherTime;
    [SerializeField]
    private UILabelHelper _otherText;
    [SerializeField]
    private GameObject _myBack;
    [SerializeField]
    private GameObject _otherBack;
    private ClanChatInfo info;

    public void SetChatInfo(ClanChatInfo clanChatInfo, EventDelegate click = null)
    {
        gameObject.SetActive(true);
        info = clanChatInfo;
        // One-second fallback, shown when formatting the elapsed time yields an empty string.
        TimeSpan timeSpan = new TimeSpan(0, 0, 1);
        string elapsedTime = StringTableExtension.ToString(Constants.UTCNow - clanChatInfo.SubmitDateTime, 1);
        // A message counts as the local player's own when its member_idx equals the player's
        // MEMBER_IDX.
        bool isMine = clanChatInfo.member_idx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
        _myBack.SetActive(isMine);
        _otherBack.SetActive(!isMine);
        // Both label sets always get the same text, so only the active background decides which
        // layout the player sees.
        _time.DoRefresh(string.IsNullOrEmpty(elapsedTime) ? StringTableExtension.ToString(timeSpan, 1) : elapsedTime);
        _name.DoRefresh(clanChatInfo.Id);
        _text.DoRefresh(clanChatInfo.Message);
        _otherTime.DoRefresh(string.IsNullOrEmpty(elapsedTime) ? StringTableExtension.ToString(timeSpan, 1) : elapsedTime);
        _otherName.DoRefresh(clanChatInfo.Id);
        _otherText.DoRefresh(clanChatInfo.Message);
    }

    /// <summary>
    /// Callback type that receives the row itself.
    /// </summary>
    public delegate void EventDelegate(UIClanChatListItem item);
}
