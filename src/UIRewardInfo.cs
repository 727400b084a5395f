/*
 * Shows one reward's icon and amount, and opens a detail popup when it is tapped. Init must run
 * before a tap, because the click reads the stored reward. A weapon item (type "I" with the WEAPON
 * category) opens the glove detail popup, and every other reward opens the common award popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion.UI;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Rewards;

public class UIRewardInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel _rewardAmount;
    [SerializeField]
    private UISprite _rewardSprite;
    [SerializeField]
    private UITexture _rewardTexture;
    [SerializeField]
    private BoxCollider _collider;

    private CommonReward _reward;

    public void Init(CommonReward reward)
    {
        _reward = reward;

        _rewardTexture.Set(_reward);
        _rewardAmount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_Rewards_AmountValue", _reward._amount);
        // The amount label appears only for amounts above 1, so a single item shows just its icon.
        _rewardAmount.cachedGameObject.SetActive(_reward._amount > 1);
    }

    public void OnActiveCollier(bool isActive = true)
    {
        // Turns taps on or off through the collider. With no argument it enables them.
        _collider.enabled = isActive;
    }

    public void OnClickReward()
    {
        if(_reward._rewardType.Equals("I") && GameItemTable.Instance.GetItemData(_reward._rewardID).category == GameItemCategory.WEAPON)
        {
            GearItemData itemData = GameItemTable.Instance.GetItemData(_reward._rewardID) as GearItemData;
            Intent intent = new Intent();
            intent.AddIntentData("ITEM_DATA", itemData);
            intent.AddIntentData("IS_PLAYER", false);
            UIPopupUtil.ShowPopup("UIGloveDetailPopup", intent);
        }
        else
        {
            Intent intent = new Intent();
            intent.AddIntentData("REWARD", _reward);
            UIPopupUtil.ShowPopup("CommonAwardPopup", intent);
        }
    }
}
