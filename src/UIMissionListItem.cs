/*
 * One row of the mission list, bound to an achievement id. Init stores the id and the reward
 * callback, then fills the title, the first reward and the button state from the achievement table
 * and AchievementManager. Clicking the reward button passes the id to the callback only when the
 * mission can be completed. Clicking a disabled row opens a guide popup, or the collect popup for
 * COLLECT achievements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Achievement;
using Marlboro.Xml;
using Marlboro.Rewards;
using Marlboro.GameItem;
using Champion.UI;
using Marlboro.StringTable;


public class UIMissionListItem : MonoBehaviour
{
    #region 데이터

    [SerializeField] private UILabel _title;

    [SerializeField] private UILabel _desc;

    [SerializeField] private UILabel _rate;

    // reward info
    [SerializeField] private UITexture _rewardTexture;
    [SerializeField] private UILabel _rewardAmount;
    [SerializeField] private UISprite _gloveRarity;

    // state ui
    [SerializeField] private TCImageButton _button;

    [SerializeField] private GameObject _rewarded;

    [SerializeField] private GameObject _detail;

    [SerializeField] private UISlider _slider;

    [SerializeField]
    private GameObject _shadowSprite;

    private Action<int> _onReward;

    public int achievementId { get; protected set; }



    /// <summary>
    /// Looked up in the table on every access and null when the id has no entry, so each use below
    /// repeats the lookup.
    /// </summary>
    protected Marlboro.Achievement.AchievementData achievementData
    {
        get
        {
            AchievementData data = null;
            AchievementTable.Items.TryGetValue(achievementId, out data);
            return data;
        }
    }

    #endregion

    public void Init(int missionID, Action<int> OnReward )
    {
        achievementId = missionID;
        _onReward = OnReward;

        InitAchievementInfos();
        InitRewardInfos();
        InitRewardButton();
    }

    protected void InitAchievementInfos()
    {
        InitMissionTitle();
    }

    protected void InitMissionTitle()
    {
        string title = null;
        string missionName = AchievementManager.GetTitleText(achievementId);

        // Challenge missions wrap the name in the repeat-mission title format; all other types
        // show the name as it is.
        if (achievementData.missionType == MissionType.CHALLENGE)
        {
            title = StringTable.Instance.Format("Common_RepeatMissionTitle", missionName);
        }
        else
        {
            title = missionName;
        }

        _title.text = title;
    }

    protected void InitRewardInfos()
    {
        List<RewardItem> rewardItems = achievementData.Rewards;
        if (rewardItems == null || rewardItems.Count == 0)
            return;

        // Only the first reward is shown, even when the achievement lists several.
        _rewardTexture.Set(rewardItems[0]);

        GearItemData gear = GameItemTable.Instance.GetGear(rewardItems[0].ID);
        // The rarity frame appears only when the reward id is a gear item.
        _gloveRarity.gameObject.SetActive(gear != null);
        if (gear != null)
        {
            _gloveRarity.spriteName = gear.GetRaritySpriteName();
            _gloveRarity.ResetAspectRatio();
        }

        _rewardAmount.text = StringTable.Instance.Format("Popup_MissionGuide_Volume_Color", MarlboroExtension.GetRewardText(rewardItems[0], false));
    }

    protected void InitRewardButton()
    {
        bool rewarded = MonoSingleton<AchievementManager>.instance.IsRewarded(achievementId);

        _button.gameObject.SetActive(!rewarded);
        // A rewarded mission hides the button and shows the shadow; the ready and detail markers
        // are left as they were.
        _shadowSprite.SetActive(rewarded);

        if (rewarded == false)
        {
            bool canComplete = MonoSingleton<AchievementManager>.instance.CanComplete(achievementId);
            // When the mission is not yet rewarded, a completable one shows the ready marker and
            // enables the button; otherwise the detail marker shows and the button is disabled.
            _rewarded.SetActive(canComplete);
            _detail.SetActive(!canComplete);

            _button.isEnabled = canComplete;
        }
    }

    public void OnRewardClick()
    {
        // Checked again on click, since the state may have changed after the row was built.
        if (!MonoSingleton<AchievementManager>.instance.CanComplete(achievementId))
            return;

        if (_onReward != null)
            _onReward.Invoke(achievementId);
    }

    public void OnDisableClick()
    {
        if (MonoSingleton<AchievementManager>.instance.IsRewarded(achievementId))
            return;

        if(achievementData.AchievementType != AchievementType.COLLECT)
        {
            ShowDisableGuidePopup(achievementData.AchievementType);
        }
        else
        {
            Intent intent = new Intent();
            intent["COLLECT_TYPE"] = achievementData.Tab;
            intent["ACHIEVE_VALUE"] = achievementData.AchievementValue;
            UIPopupUtil.ShowPopup("UIMissionCollectPopup", intent, true);
        }
    }

    private void ShowDisableGuidePopup(AchievementType type)
    {
        // The key is built from the enum name, so LEVEL reads the string ending in _Desc_LEVEL.
        string CommonGuideDescriptionStringID = string.Format("Popup_MissionGuide_DetailInformation_Desc_{0}", type.ToString());
        UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_MissionGuide_DetailInformation_Title"),
            StringTable.Instance.GetItem(CommonGuideDescriptionStringID));
    }

    private bool IsCurrentMin(Achievement achv)
    {
        if (achv == null)
            return false;

        // Returns true for LEVEL achievements or any mission that is not ACCUMULATE, and false for
        // null.
        return achv.type == AchievementType.LEVEL || achv.data.missionType != MissionType.ACCUMULATE;
    }
}
