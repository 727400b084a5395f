/*
 * Popup that sums up invite rewards passed in through an intent. It joins the REWARDLIST entries
 * into one string, formats that into the description label and sets the image from SPRITENAME.
 */
using UnityEngine;
using System.Collections.Generic;
using MaldivesUnity.Channel;

public class UIInviteRewardPopup : UIPopupActivity {

	[SerializeField] UISprite rewardImage;
	[SerializeField] UILabel rewardInfo;

	List<InviteRewardItem> rewardList;

	public override void OnCreate(Intent it) {
		string tempString = string.Empty;
		rewardList = it ["REWARDLIST"] as List<InviteRewardItem>;
		// Each entry adds "type / amount/". For example, two entries (A, 10) and (B, 5) give "A /
		// 10/B / 5/".
		foreach (var tmp in rewardList) {
			string temp = tempString;
			tempString = temp + tmp._rewardType + " / " + tmp.amount + "/";
		}
		rewardInfo.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format ("Popup_FriendInviteRewardGet_Desc", tempString);
		rewardImage.spriteName = it ["SPRITENAME"] as string;
	}

    /// <summary>
    /// Closing needs no cleanup here.
    /// </summary>
    public override void OnClose() {

    }
}
