/*
 * Shows a guide popup for one achievement. It lists the achievement's reward texts, picks one of
 * two bubble texts from the achievement value, and spawns a turned 2D NPC animation. Closing the
 * popup or pressing its button tries to claim the reward. The claim checks that the achievement
 * can complete and that the gear inventory has room for each gear reward. It then asks the
 * achievement manager to complete it and, on success, closes the popup and queues one reward popup
 * per returned reward.
 */
using System;
using System.Text;
using Marlboro;
using Marlboro.Achievement;
using Marlboro.GameItem;
using Marlboro.Npc;
using Marlboro.Rewards;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using TextTable = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>;


[Obsolete("UI 정리될 때까지 사용하지 않습니다. (jdoe)")]
public class UIPresentGuidePopup : UIPopupActivity
{
    [SerializeField]
    private UIResourceTexture _itemTexture;
    [SerializeField]
    private UILabel _bubbleLabel;
    [SerializeField]
    private UILabel _itemLabel;
    [SerializeField]
    private GameObject parentObj;

    private int achieveId;
        
    public override void OnCreate(Intent it)
    {
        // The intent value must be a boxed int for this cast to succeed.
        achieveId = (int)it["ACHIEVE_ID"];
        GuideItemSetting();
        
        if(parentObj != null)
        {
            GameObject gameObject = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01", parentObj);
            if (gameObject != null)
            {
                // Scale 9 enlarges the animation, and the 180 degree Y rotation turns it to face
                // the other way.
                gameObject.transform.localScale = new Vector3(9f, 9f, 1f);
                gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

                Mesh2DAnimation mesh2DAnimation = gameObject.GetComponent<Mesh2DAnimation>();
                if (mesh2DAnimation != null)
                {
                    mesh2DAnimation.SetActiveMouth(false);
                }
            }
        }
    }

    public override void OnClose()
    {
        // Closing also attempts the claim, so a claim can start from either the close path or the
        // button.
        OnButtonClick();
    }

    public void OnButtonClick()
    {
        Achievement achievement = MonoSingleton<AchievementManager>.instance.GetAchievement(achieveId);
        if (achievement == null || achievement.canComplete == false)
            return;

        var reward = achievement.data.Rewards;
        if (reward == null || reward.Count == 0)
            return;

        // Counts rewards that resolve to gear items. For example, two gear rewards and one
        // currency reward need 2 free slots.
        int emptySlotCount = 0;
        for (int i = 0; i < reward.Count; i++)
        {
            GearItemData itemData = GameItemTable.Instance.GetGear(reward[i].ID);
            if (itemData != null && itemData.category == GameItemCategory.Gear)
                emptySlotCount++;
        }

        if (!UIPopupShortcut.CheckGearInventory(emptySlotCount, false, null))
            return;

        MonoSingleton<AchievementManager>.instance.RequestComplete(achieveId, (result, complete, rewards) =>
        {
            // On failure the popup stays open and no reward popups are queued.
            if (!result.isSuccess)
                return;

            MonoSingleton<UIPopupManager>.instance.ClosePopup();
            for (int i = 0; i < rewards.Count; i++)
            {
                UIPopupUtil.InsertRewardPopup(rewards[i], TextTable.Instance.GetItem("Popup_RewardConfrim_Title"), TextTable.Instance.GetItem("Popup_LoseGuide_RewardGetTooltip"), null, true);
            }
        });
    }


    void GuideItemSetting()
    {
        AchievementData data = BaseTable<int, AchievementData, AchievementContainer, AchievementTable>.Instance.Get(achieveId);
        if (data == null)
        {
            return;
        }
      
        StringBuilder stringBuilder = new StringBuilder();

        var rewards = data.Rewards;
        if (rewards != null && rewards.Count > 0)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                RewardItem rewardItem = rewards[i];
                string rewardText = rewardItem.GetRewardText(true);
                if(string.IsNullOrEmpty(rewardText))
                    continue;
                stringBuilder.Append(rewardText);
                stringBuilder.AppendLine();
            }
        }

        if (_itemLabel != null)
        {
            _itemLabel.text = stringBuilder.ToString();
        }

        // A value that does not parse leaves index 0. Even values pick text 01 and odd values pick
        // 02; for example, 7 gives 1 + 1 = 2 and the key suffix 02.
        int index = 0;
        int.TryParse(data.AchievementValue, out index);
        if (_bubbleLabel != null)
        {
            int stringIndex = 1 + (index % 2);
            _bubbleLabel.text = TextTable.Instance.Format(string.Format("Popup_LoseCheckGuide_Present_Desc_{0:00}", stringIndex));
        }
    }
}
