/*
 * Plays box-opening results for gear and other rewards, tracks which gear is newly obtained and
 * shows VIP collection progress. OnCreate copies the inventory's new-gear and previously purchased
 * item IDs, then SetBeforeVip builds one progress entry per VIP id and grade, counting owned items
 * but not the new ones. DoPlayReward chooses the gear or non-gear presentation for each reward.
 * OnStartVipTypeCurCount and the two OnComplate callbacks raise the shown count and clear
 * _playing. OnSkip lists per-VIP totals from _vipOpenCount, and cancelling runs tutorial checks
 * before possibly offering a Facebook connect popup.
 */
using System.Collections.Generic;
using Champion;
using Champion.SocialPlatforms;
using Champion.UI;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Achievement;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Vip;
using UnityEngine;

public class UIRewardBoxOpenPopup : UIBoxOpenPopupBase
{
    /// <summary>
    /// Progress for one VIP id and grade pair: maxCount is the collection size, curCount is how
    /// many of its items are owned, and listItemID holds the collection's item IDs.
    /// </summary>
    private class BoxVipTypeInfo
    {
        public int vipID = 0;
        public int curCount = 0;
        public int maxCount = 0;
        public VipGradeType type = VipGradeType.VIP_25;
        public List<int> listItemID = new List<int>();
    }

    [SerializeField]
    private UIWidgetStyleController stylePremium;

    [SerializeField]
    private Color32[] _bgColor;

    [SerializeField]
    private UISprite _openResultBG;

    [SerializeField]
    private GameObject[] _fxRarity;

    [SerializeField]
    private GameObject _vip;
    
    [SerializeField]
    private UITexture _vipIcon;

    [SerializeField]
    private UILabelHelper _vipGradeText;

    [SerializeField]
    private UILabelHelper _vipCurCountText;

    [SerializeField]
    private UILabelHelper _vipMaxCountText;

    [SerializeField]
    private GameObject _rewardBoxVipItem;

    [SerializeField]
    private UIGrid _gridVip;

    /// <summary>
    /// True while the current reward shows the VIP panel. It decides which completion callback ends
    /// playback.
    /// </summary>
    private bool _isVip = false;
    /// <summary>
    /// Set when OnStartVipTypeCurCount has already raised the count, so OnComplateBoxOpenResultVIP
    /// does not raise it a second time.
    /// </summary>
    private bool _isViewVipCount = false;

    private int _vipCurrentItemID = 0;
    /// <summary>
    /// New gear IDs that are used up one at a time as rewards are checked by IsNewItemRemove.
    /// </summary>
    private List<int> _newGearItems = new List<int>();
    private List<int> _beforePurchasedItems = new List<int>();
    /// <summary>
    /// A separate copy of the new gear IDs, used up by IsNewAllOpenItemRemove.
    /// </summary>
    private List<int> _newListOpenItems = new List<int>();

    private List<BoxVipTypeInfo> _vipTypeList = new List<BoxVipTypeInfo>();
    /// <summary>
    /// Maps a VIP id to the number of new collection items found for it, and feeds the OnSkip
    /// summary.
    /// </summary>
    private Dictionary<int, int> _vipOpenCount = new Dictionary<int, int>();

    public override void OnCreate(Intent it)
    {
        base.OnCreate(it);
        // 빅박스 신규기어 저장
        _newGearItems.Clear();
        _newGearItems.AddRange(MaldivesInventory.Instance.GetNewGearItems());
        _beforePurchasedItems.Clear();
        _beforePurchasedItems.AddRange(MaldivesInventory.Instance.GetBeforePurchasedItems());

        _newListOpenItems.AddRange(_newGearItems);
        
        // Must run after _newGearItems is filled, because SetBeforeVip leaves new items out of the
        // owned counts.
        SetBeforeVip();

        _isVip = false;
        _isViewVipCount = false;
    }

    /// <summary>
    /// All three tutorial checks run before any test, so each gets its call. The Facebook popup is
    /// tried only when none of them returns true.
    /// </summary>
    public override void OnCancel()
    {
        base.OnCancel();
        bool playTutorial = MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(Marlboro.Tutorial.CheckTimingType.BoxOpenResult);
        bool playStoryTutorial = MonoSingleton<OutGameTutorialManager>.instance.StartIndicator(Marlboro.Tutorial.CheckTimingType.BoxOpenResult);
        bool playEndTutorial = MonoSingleton<OutGameTutorialManager>.instance.EndIndicator(Marlboro.Tutorial.CheckTimingType.BoxOpenResult);
        if (playTutorial == false && playStoryTutorial == false && playEndTutorial == false)
        {
            OpenFacebookConnectPopup();
        }
    }

    /// <summary>
    /// Returns without a popup if the Facebook platform is unavailable, the account is already
    /// linked or the surface-count constant is zero or less. Otherwise the once-per-day check
    /// decides.
    /// </summary>
    private void OpenFacebookConnectPopup()
    {
        ISocialPlatform platform = CustomSocial.Get(Marlboro.GameAuth.PlatformType.Facebook);
        if (platform == null)
        {
            return;
        }
        if (GameService.IsLinked(Marlboro.GameAuth.PlatformType.Facebook))
        {
            return;
        }
        if ((int)ConstantTable.Instance[Marlboro.Constants.ConstantsType.RESTRAINT_FACEBOOK_POPUP_SURFACE_COUNT] <= 0)
        {
            return;
        }

        // 타임체크
        bool isOpenedAlready = IsOpenedAlready();
        if (isOpenedAlready == false)
        {
            return;
        }

        Intent intent = new Intent();
        UIPopupUtil.ShowPopup("FacebookConnectPopup", intent, true);
    }

    /// <summary>
    /// Always overwrites the stored time with now before deciding, so it returns true at most once
    /// per calendar day. For example, a stored 23:00 yesterday with now at 01:00 gives an earlier
    /// date and returns true, while a stored 08:00 today with now at 10:00 returns false. A zero or
    /// negative gap, as when the stored value falls back to now, also returns true.
    /// </summary>
    private bool IsOpenedAlready()
    {
        string key = "LAST_TIME_FACEBOOK_CONNECT_POPUP_WAS_OPENED";
        System.DateTime now = CommonUtil.UTCNow;
        System.DateTime lastSessionDate = CommonUtil.GetDateTime(key, now);
        System.TimeSpan lastSessionTime = now - lastSessionDate;
        CommonUtil.SetDateTime(key, now);
        if (lastSessionTime.TotalMilliseconds <= 0)
        {
            return true;
        }
        if (lastSessionDate.Date < now.Date)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks membership in the purchased-item snapshot taken in OnCreate.
    /// </summary>
    public bool IsBeforePurchasedItem(int itemID)
    {
        if (_beforePurchasedItems == null)
        {
            return false;
        }

        return _beforePurchasedItems.Contains(itemID);
    }

    public override void OnClose()
    {
    }

    public override void OnSkip()
    {
        base.OnSkip();

        // Adds one summary row for each VIP id with a positive count, then repositions the grid so
        // the new children are laid out.
        foreach (var item in _vipOpenCount)
        {
            int sponsorId = item.Key;
            int count = item.Value;

            if (count > 0)
            {
                CreateOpenVipItem(sponsorId, count);
            }
        }

        _gridVip.Reposition();
    }

    /// <summary>
    /// Copies the row template under the grid, activates the copy and initializes it with the VIP
    /// id and count. Nothing is added if the copy or its component is missing.
    /// </summary>
    private void CreateOpenVipItem(int sponsorId, int count)
    {
        GameObject go = GameObjectUtils.AttatchObject(_gridVip.transform, _rewardBoxVipItem);
        if (go != null)
        {
            go.SetActive(true);
            UIRewardBoxVipItem item = go.GetComponent<UIRewardBoxVipItem>();
            if (item != null)
            {
                item.Init(sponsorId, count);
            }
        }
    }

    protected override void DoPlayReward(int currentIndex)
    {
        GameItemReward item = _rewardTotal[currentIndex];

        // Resets the VIP panel, background and all effects before choosing the presentation for
        // this reward.
        SetSponsorInfo(null);
        _vipCurrentItemID = 0;

        _openResultBG.color = _bgColor[0];
        for (int i = 0; i < _fxRarity.Length; i++)
        {
            _fxRarity[i].SetActive(false);
        }
        
        // IsNew removes the matched ID from _newGearItems, so it must run once per reward only.
        bool newMark = IsNew(item);

        // 기어인지 일단 체크
        GearItemData gearData = GameItemTable.Instance.GetGear(item.ID);
        if (gearData != null)
        {
            SetGearReward(gearData, newMark);
        }
        else
        {
            SetOtherReward(item);
        }

        base.DoPlayReward(currentIndex);
    }

    private void SetGearReward(GearItemData gearData, bool newMark)
    {
        newMark = false;

        string itemIconName = null;
        _itemName.DoRefresh(StringTable.Instance.GetItem(gearData.nameID));
        // Rarity is 1-based, so rarity 2 uses _bgColor[1] and the second effect object.
        _openResultBG.color = _bgColor[gearData.rarity - 1];
        // The premium gear enum name becomes the style name. An empty name falls back to the
        // default style below.
        itemIconName = EnumUtil<PremiumGearType>.Instance.GetEnumString(gearData.premiumGear);

        ParticleSystem particleSystem = null;
        for (int i = 0; i < _fxRarity.Length; i++)
        {
            _fxRarity[i].SetActive(i + 1 == gearData.rarity);
            for (int j = 0; j < _fxRarity[i].transform.childCount; j++)
            {
                particleSystem = _fxRarity[i].transform.GetChild(j).GetComponent<ParticleSystem>();
                if (particleSystem != null)
                {
                    particleSystem.Clear();
                    particleSystem.time = 0f;
                    particleSystem.Play();
                }
            }
        }
        if (newMark == true)
        {
            BoxVipTypeInfo info = GetBoxVipTypeInfo(gearData.itemID);

            SetSponsorInfo(info);
            _vipCurrentItemID = gearData.itemID;
        }

        if (stylePremium != null)
        {
            if (string.IsNullOrEmpty(itemIconName))
            {
                itemIconName = stylePremium.DefaultStyleName;
            }

            stylePremium.Select(itemIconName);
        }
    }

    /// <summary>
    /// Only rewards of TYPE "I" get an item name, looked up by OriginalItemId when that is set.
    /// Non-gear rewards always use the rarity-1 effect and the default premium style.
    /// </summary>
    private void SetOtherReward(GameItemReward rewardData)
    {
        if (rewardData.TYPE != "I")
        {
            _itemName.DoRefresh(string.Empty);
        }
        else
        {
            GameItemData gameItemData;
            if (rewardData.OriginalItemId == 0)
            {
                gameItemData = GameItemTable.Instance.GetItemData(rewardData.ID);
            }
            else
            {
                gameItemData = GameItemTable.Instance.GetItemData(rewardData.OriginalItemId);
            }

            if (gameItemData != null)
            {
                _itemName.DoRefresh(StringTable.Instance.GetItem(gameItemData.nameID));
            }
            else
            {
                _itemName.DoRefresh(string.Empty);
            }
        }

        _fxRarity[0].SetActive(true);
        ParticleSystem particleSystem = null;
        for (int i = 0; i < _fxRarity[0].transform.childCount; i++)
        {
            particleSystem = _fxRarity[0].transform.GetChild(i).GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                particleSystem.Clear();
                particleSystem.time = 0f;
                particleSystem.Play();
            }
        }

        if (stylePremium != null)
        {
            stylePremium.Select(stylePremium.DefaultStyleName);
        }
    }

    /// <summary>
    /// Only gear can be new. The check also uses up the matching entry.
    /// </summary>
    protected override bool IsNew(GameItemReward rewardData)
    {
        GearItemData gearData = GameItemTable.Instance.GetGear(rewardData.ID);
        if (gearData != null)
            return IsNewItemRemove(gearData.itemID);

        return false;
    }

    /// <summary>
    /// Passing null hides the VIP panel and clears _isVip. Otherwise the panel shows the VIP icon,
    /// the grade text from a key such as Common_VIpGrade_VIP_25, and the current and max counts.
    /// </summary>
    private void SetSponsorInfo(BoxVipTypeInfo info)
    {
        bool isOpenCardVip = (info != null);
        _isVip = isOpenCardVip;
        if (_vip != null)
        {
            _vip.SetActive(isOpenCardVip);
        }
        if (isOpenCardVip == false)
        {
            return;
        }

        if (_vipIcon != null)
        {
            VipData vipData = null;
            VipTable.Items.TryGetValue(info.vipID, out vipData);
            if (vipData != null)
            {
                string vipIconName = vipData.GetIconName();
                _vipIcon.SetTexture(vipIconName);
            }
        }

        if (_vipGradeText != null)
        {
            _vipGradeText.DoRefresh(StringTable.Instance.GetItem(string.Format("Common_VIpGrade_{0}", info.type.ToString())));
        }       

        UpdateSponsorCurrentCount(info.curCount);
        UpdateSponsorMaxCount(info.maxCount);
    }

    private void UpdateSponsorCurrentCount(int count)
    {
        if (_vipCurCountText != null)
        {
            _vipCurCountText.DoRefresh(count);
        }
    }

    private void UpdateSponsorMaxCount(int count)
    {
        if (_vipMaxCountText != null)
        {
            _vipMaxCountText.DoRefresh(count);
        }
    }

    /// <summary>
    /// Raises the shown count for the current item's VIP entry and marks it as done. Nothing
    /// happens when no entry contains _vipCurrentItemID.
    /// </summary>
    public void OnStartVipTypeCurCount()
    {
        BoxVipTypeInfo info = GetBoxVipTypeInfo(_vipCurrentItemID);
        if (info != null)
        {
            _isViewVipCount = true;
            info.curCount++;
            UpdateSponsorCurrentCount(info.curCount);
        }
    }

    /// <summary>
    /// Ends playback only for non-VIP rewards. VIP rewards end in OnComplateBoxOpenResultVIP.
    /// </summary>
    public void OnComplateBoxOpenResult() 
    {
        if (_isVip == false)
        {
            _playing = false;
        }
    }

    /// <summary>
    /// Always ends playback, and raises the count only if OnStartVipTypeCurCount has not already
    /// done so.
    /// </summary>
    public void OnComplateBoxOpenResultVIP()
    {
        _playing = false;

        if (_isViewVipCount == false)
        {
            BoxVipTypeInfo info = GetBoxVipTypeInfo(_vipCurrentItemID);
            if (info != null)
            {
                info.curCount++;
                UpdateSponsorCurrentCount(info.curCount);
            }
        }
    }

    /// <summary>
    /// Matches the first occurrence only and removes it, so a duplicate ID in the list can count as
    /// new once per occurrence. A previously purchased item is never new and stays in the list.
    /// </summary>
    private bool IsNewItemRemove(int itemID)
    {
        bool result = false;
        for (int i = 0; i < _newGearItems.Count; i++)
        {
            if (_newGearItems[i] == itemID && IsBeforePurchasedItem(itemID) == false)
            {
                result = true;
                _newGearItems.Remove(_newGearItems[i]);
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Works like IsNewItemRemove on the second list, and also tallies the match under its VIP id.
    /// For example, two new items from VIP 3 give {3: 2}.
    /// </summary>
    private bool IsNewAllOpenItemRemove(int itemID, GameItemReward reward = null)
    {
        bool result = false;
        for (int i = 0; i < _newListOpenItems.Count; i++)
        {
            if (_newListOpenItems[i] == itemID && IsBeforePurchasedItem(itemID) == false)
            {
                result = true;

                var info = GetBoxVipTypeInfo(itemID);
                if (info != null)
                {
                    if (!_vipOpenCount.ContainsKey(info.vipID))
                    {
                        _vipOpenCount.Add(info.vipID, 1);
                    }
                    else
                    {
                        _vipOpenCount[info.vipID] += 1;
                    }
                }
                                
                _newListOpenItems.Remove(_newListOpenItems[i]);
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Read-only check that removes nothing. SetBeforeVip uses it before any reward is played.
    /// </summary>
    private bool IsNewItem(int itemID)
    {
        bool result = false;
        for (int i = 0; i < _newGearItems.Count; i++)
        {
            if (_newGearItems[i] == itemID)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Builds one entry for each VIP id and grade pair that has option data and a collection list.
    /// For example, a collection [10, 11, 12] with 10 and 11 purchased and 11 new gives curCount 1
    /// and maxCount 3, and the count rises to 2 when 11 is shown.
    /// </summary>
    private void SetBeforeVip()
    {
        VipGradeType[] vipTypes = EnumUtil<VipGradeType>.Instance.EnumValues;

        var itr = VipTable.Items.Values.GetEnumerator();
        while (itr.MoveNext())
        {
            VipData data = itr.Current;

            for (int i = 0; i < vipTypes.Length; i++)
            {
                VipGradeType type = vipTypes[i];

                VipOptionData optionData = data.GetOptionData(type);
                if (optionData == null)
                {
                    continue;
                }

                AchievementCollectData collectData = AchievementManager.GetCollectionData(optionData.unlockId);
                if (collectData == null || collectData.CollectList == null)
                {
                    continue;
                }

                List<int> itemIDList = collectData.CollectList;
                BoxVipTypeInfo info = new BoxVipTypeInfo();
                info.vipID = data.Id;
                info.type = type;
                info.maxCount = itemIDList.Count;

                for (int index = 0; index < itemIDList.Count; index++)
                {
                    if (IsNewItem(itemIDList[index]) == true)
                    {
                        continue;
                    }

                    // 구매된 아이템인지 체크
                    bool result = MaldivesInventory.IsPurchasedItem(itemIDList[index]);
                    if (result == true)
                    {
                        info.curCount += 1;
                    }
                }
                
                info.listItemID.AddRange(itemIDList);
                _vipTypeList.Add(info);   
            }
        }   
    }

    /// <summary>
    /// Returns the first entry, in _vipTypeList order, whose collection contains the ID, or null if
    /// none does.
    /// </summary>
    private BoxVipTypeInfo GetBoxVipTypeInfo(int itemID)
    {
        BoxVipTypeInfo info = null;

        for (int i = 0; i < _vipTypeList.Count; i++)
        {
            for (int j = 0; j < _vipTypeList[i].listItemID.Count; j++)
            {
                if (itemID == _vipTypeList[i].listItemID[j])
                {
                    info = _vipTypeList[i];
                    return info;
                }
            }
        }
        return info;
    }

    /// <summary>
    /// Applies the same tutorial-first rule as OnCancel before the Facebook popup.
    /// </summary>
    public override void OnPopupCancel()
    {
        base.OnPopupCancel();
        bool playTutorial = MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(Marlboro.Tutorial.CheckTimingType.BoxOpenResult);
        bool playStoryTutorial = MonoSingleton<OutGameTutorialManager>.instance.StartIndicator(Marlboro.Tutorial.CheckTimingType.BoxOpenResult);
        bool playEndTutorial = MonoSingleton<OutGameTutorialManager>.instance.EndIndicator(Marlboro.Tutorial.CheckTimingType.BoxOpenResult);
        if (playTutorial == false && playStoryTutorial == false && playEndTutorial == false)
        {
            OpenFacebookConnectPopup();
        }
    }
}
