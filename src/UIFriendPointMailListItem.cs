/*
 * Fills one row of a recycling scroll-view list with a friend-point mail: sender name, greeting,
 * time left, reward amount and sender thumbnail. UIRewardPointPanel calls CreateMailItem each time
 * a row is bound to a mail, so one component is reused for many mails. The bound mail stays in
 * Mail, which GetRemainTime and OnShowTargetProfile read later. The thumbnail download starts at
 * once when the scroll view is at rest. Otherwise the DelayThumbnail coroutine holds it back until
 * scrolling stops.
 */
using UnityEngine;
using System;
using System.Collections;
using Marlboro;
using Marlboro.Mail;
using MaldivesUnity;
using MaldivesUnity.Util;

public class UIFriendPointMailListItem : MonoBehaviour {
	[SerializeField] private UILabel _name = null;
	[SerializeField] private UITexture _thumbnail = null;
	[SerializeField] private UILabel _reply = null;
	[SerializeField] private UILabel _remainTime = null;
	[SerializeField] private UILabel _rewardValue = null;

	public MailData Mail { get; private set; }

	private UIRecyclingScrollView _targetScrollView;
	private Coroutine _delayThumbnail = null;

	/// <summary>
	/// Checks the scroll view's momentum once per frame, then waits a further 0.25 seconds before
	/// the download. Mail is read only at that point, so the image is for whatever mail is bound
	/// when the wait ends.
	/// </summary>
	private IEnumerator DelayThumbnail() {
		while (_targetScrollView != null && _targetScrollView.isMomentum) {
			yield return null;
		}

		yield return new WaitForSeconds(0.25f);
		_thumbnail.DownloadTextureEncrypt(this, Mail.SenderProfileImgUrl);
    }

    private bool _createListItem = false;
    /// <summary>
    /// A null mail returns early and leaves the labels from the previous mail on screen. Mail is
    /// still set to null, so GetRemainTime and OnShowTargetProfile see no mail.
    /// </summary>
    public void CreateMailItem(MailData mailData, UIRecyclingScrollView scrollView) {
		Mail = mailData;
		if (Mail == null) {
            return;
        }

		_targetScrollView = scrollView;

        _name.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", mailData.SenderName);

		// 친구 정보 가져오기.
        var friendProfileData = MaldivesFriend.Find(mailData.FromMemberIdx);
        string introMessage = string.Empty;
        if (friendProfileData != null) {
            introMessage = friendProfileData.IntroMessage;
        }
		else {
            // A sender missing from the friend list gets one of five stock greetings instead of a
            // profile message.
            var defaultMessageArray = new [] {
                Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_001"),
                Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_002"),
                Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_003"),
                Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_004"),
                Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_005"),
            };

            // Seeding Random with the sender's member index makes the choice repeat. The same
            // sender always gets the same greeting, in the range 0 to 4, however often the row is
            // rebuilt while scrolling.
            var defaultMessageIndex = new System.Random((int)mailData.FromMemberIdx).Next(0, defaultMessageArray.Length);
            introMessage = defaultMessageArray[defaultMessageIndex];
        }

        _reply.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", introMessage);

        // ExpireDate minus the current UTC time, which goes negative once the mail has expired.
        TimeSpan span = GetRemainTime();
        _remainTime.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_LooterLeagueRank_FriendPointTap_RemainTime", span.ToString(1));
        _rewardValue.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_LooterLeagueRank_FriendPointTap_ReceivePoint", mailData.MailReward.VALUE);

        // The row is recycled, so work started for the previous mail is cancelled before
        // rebinding. This covers a coroutine named DownloadUITexture and any pending delayed
        // thumbnail. The name string must match the one used when that coroutine was started.
        StopCoroutine("DownloadUITexture");

		if (_delayThumbnail != null) {
			StopCoroutine ("DelayThumbnail");
			_delayThumbnail = null;
		}

		// Shows the default image at once, so a reused row never keeps showing the previous
		// sender's picture while the new one loads.
		_thumbnail.mainTexture = Constants.instance.defaultThumbnail;
		// Skipping downloads while the list is flinging stops one request being started for every
		// row that only passes by.
		if (!_targetScrollView.isMomentum) {
			_thumbnail.DownloadTextureEncrypt(this, mailData.SenderProfileImgUrl);

		} else {
			_delayThumbnail = StartCoroutine ("DelayThumbnail");
		}

        _createListItem = true;
    }

    /// <summary>
    /// With no mail bound, this returns a span whose ticks equal the current UTC time, not a time
    /// left until expiry.
    /// </summary>
    public TimeSpan GetRemainTime() {
        if (Mail == null) {
            return new TimeSpan(CommonUtil.UTCNow.Ticks);
        }

        return Mail.ExpireDate - CommonUtil.UTCNow;
    }

    /// <summary>
    /// Does nothing until CreateMailItem has bound a non-null mail.
    /// </summary>
    public void OnShowTargetProfile() {
        if (Mail == null) {
            return;
        }

        UIPanelManager.ShowProfilePanel(Mail.FromMemberIdx);
    }
}
