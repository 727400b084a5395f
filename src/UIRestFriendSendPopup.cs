/*
 * The gift to a friend who has been away a while (UIFriendListItem's send button on a resting friend): the friend's
 * name and the gift (GameCustomTable RESET_FRIEND_POINT_REWARD); OK runs the intent's ON_OK (the gift sent), Cancel
 * closes.
 */
using System.Collections.Generic;
using Champion.UI;
using Marlboro.Friend;
using Marlboro.GameCustomData;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIRestFriendSendPopup : UIPopupActivity
{
    [SerializeField]
    UILabel _name;
    [SerializeField]
    UITexture _rewardTexture;
    [SerializeField]
    UILabelHelper _rewardValue;

    public override void OnCreate(Intent it)
    {
        FriendProfileData friend = (FriendProfileData)it["FriendData"];
        _name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_FriendPointSend_ReceiveName", friend.UserName);

        GameCustomTable custom = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance;
        RewardItem reward = new RewardItem(custom.GetResetFriendPointRewardType(), custom.GetResetFriendPointRewardId(), custom.GetResetFriendPointRewardValue());
        _rewardTexture.Set(reward);
        _rewardValue.DoRefresh(reward.VALUE);
        SetOnOK(it);
    }

    public override void OnClose()
    {
    }
}
