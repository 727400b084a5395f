/*
 * Shows a popup for sending friend points to a friend or, when no friend is given, for inviting
 * one. OnCreate sets the title, labels and handlers. RefreshSocial then uses the presence of
 * "FriendData" to pick between the two layouts and fills the reward icons and amounts from game
 * custom data. The OK amount, the cancel amount and the shared texture are written through small
 * helpers. CancelButtonSetting switches the cancel button between a plain label and a label with a
 * reward amount and icon.
 */
using Marlboro.StringTable;
using Marlboro.Xml;

using UnityEngine;
using System.Collections.Generic;
using Marlboro.Friend;
using Marlboro.Rewards;
using Marlboro.GameItem;
using Marlboro.GameCustomData;
using Marlboro;
using MaldivesUnity;
using Champion.UI;
using System;

public class CommonSendPopup : UIPopupActivity
{
	[SerializeField]
	UILabel _title;
	[SerializeField]
	UILabel _name;
	[SerializeField]
	UILabel _sendTypeLabel;
	[SerializeField]
	UILabel _desc;
	[SerializeField]
	UITexture _rewardTexture;
    [SerializeField]
    GameObject _inviteButton;
    [SerializeField]
    GameObject _friendPointButton;
    [SerializeField]
    GameObject _giftSendIcon;
    [SerializeField]
    UILabelHelper _okRewardValue;
    [SerializeField]
    UITexture _okRewardTexture;
    [SerializeField]
    UISimpleLabelHelper _cancelBtn;
    [SerializeField]
    UISimpleLabelHelper _cancelRewardText;
    [SerializeField]
    UILabelHelper _cancelRewardValue;
    [SerializeField]
    UITexture _cancelRewardTexture;

    [SerializeField]
    string FriendPointTextureName;

    [SerializeField]
    string FriendGiftBoxTextureName;

    FriendProfileData _friend;

	public override void OnCreate(Intent it)
	{
        // Each missing key falls back to an empty string, and the receiver name is inserted into a
        // format string.
        _title.text = it.Contains("TITLE") ? (string)it["TITLE"] : string.Empty;
	    _sendTypeLabel.text = it.Contains("SENDTYPELABEL") ? (string)it["SENDTYPELABEL"] : string.Empty;
	    _name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer,
            StringTable>.Instance.Format("Popup_FriendPointSend_ReceiveName", it.Contains("NAME")? (string)it["NAME"] : string.Empty);

        _desc.text = it.Contains("DESC") ? (string)it["DESC"] : string.Empty;
        
        RefreshSocial(it);
		SetOnOK(it);
		SetOnCancel(it);
	}
    
    public override void OnClose()
	{ }

    public void ClosePopup()
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }

    public void RefreshSocial(Intent it)
    {
        _friendPointButton.SetActive(it.Contains("FriendData"));
        _inviteButton.SetActive(!it.Contains("FriendData"));
        _giftSendIcon.SetActive(it.Contains("FriendData"));

        if (!it.Contains("FriendData"))
        {
            // Invite mode shows only the first reward of the first invite reward entry. It leaves
            // the texture unchanged when either list is null or empty.
            if (MaldivesFriend.InviteRewards == null || MaldivesFriend.InviteRewards.Count == 0)
                return;
            var data = MaldivesFriend.InviteRewards[0];
            if (data.Rewards == null || data.Rewards.Count == 0)
                return;
            _rewardTexture.Set(data.Rewards[0]);
            return;
        }
        
        _friend = (FriendProfileData)it["FriendData"];        
        
        if(FriendService.IsRestStateFriend(_friend))
        {
            // A friend for whom IsRestStateFriend is true gets a reward built from the reset
            // friend point settings. Its value becomes the OK amount, and the cancel button shows
            // a plain label.
            RewardItem rw = new RewardItem(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetResetFriendPointRewardType(),
                BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetResetFriendPointRewardId(),
                BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetResetFriendPointRewardValue());
            _okRewardTexture.Set(rw);

            // Called after the OK texture is set from the reward, so a gift box texture that loads
            // replaces it.
            SetRewardTexture(FriendGiftBoxTextureName);
            SetOkButtonValue(rw.VALUE);
            CancelButtonSetting(true);
        }
        else
        {
            SetRewardTexture(FriendPointTextureName);
            // Without a Facebook login or a Facebook-linked friend, only the plain friend point
            // amount is offered. Otherwise OK carries the with-mail amount and cancel shows the
            // plain amount.
            if (!Facebook.Unity.FB.IsLoggedIn || !_friend.IsFacebookLink())
            {
                SetOkButtonValue(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendPointReward());
                CancelButtonSetting(true);
                return;
            }

            SetOkButtonValue(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendPointRewardWithMail());
            SetCancelButtonValue(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendPointReward());
            CancelButtonSetting(false);
        }        
    }

    void SetCancelButtonValue(int value)
    {
        if (_cancelRewardValue != null)
            _cancelRewardValue.DoRefresh(value);
    }

    void SetOkButtonValue(int value)
    {
        if (_okRewardValue != null)
            _okRewardValue.DoRefresh(value);
    }

    void SetRewardTexture(string textureName)
    {
        Texture texture = TextureExtensions.LoadRewardTexture(textureName);
        // If the texture fails to load, all three textures keep their current image.
        if(texture == null)
        {
            return;
        }

        if (_rewardTexture != null)
            _rewardTexture.mainTexture = texture;
        if (_okRewardTexture != null)
            _okRewardTexture.mainTexture = texture;
        if (_cancelRewardTexture != null)
            _cancelRewardTexture.mainTexture = texture;
    }

    void CancelButtonSetting(bool isOnlyLabel)
    {
        // True shows the plain cancel button and hides the reward text, value and icon; false does
        // the reverse.
        _cancelBtn.gameObject.SetActive(isOnlyLabel);
        _cancelRewardText.gameObject.SetActive(!isOnlyLabel);
        _cancelRewardValue.gameObject.SetActive(!isOnlyLabel);
        _cancelRewardTexture.gameObject.SetActive(!isOnlyLabel);
    }
}
