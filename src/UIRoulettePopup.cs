/*
 * Runs the friend-point roulette popup. OnCreate checks the intent for an item list and gacha
 * index, orders the items so the main-option prize sits last, and builds one wheel slice per item.
 * OnBuyFriendGacha requests a draw, finds the slice matching the first reward, and calls Rolling,
 * which sets the angles that Update follows along _rollingCurve each frame. OnRollingEnd snaps the
 * wheel to its final angle and starts a chain of reward popups, each OK leading to the next. The
 * chain ends by refreshing the profile and this UI.
 */
using Marlboro.Gacha;
using Marlboro.GameCustomData;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using System.Collections.Generic;
using UnityEngine;

public class UIRoulettePopup : UIPopupActivity
{
    private List<GachaItemSaleInfo> _items;

    [SerializeField]
    private Transform _parent;
    [SerializeField]
    private UILabel _remainChanceLabel;
    [SerializeField]
    private TCImageButton _retryButton;
    [SerializeField]
    private TCImageButton _cancelButton;
    [SerializeField]
    private UILabel _reamainPotinLabel;
    [SerializeField]
    private UILabel _price;
    [SerializeField]
    private AnimationCurve _rollingCurve;
    [SerializeField]
    private GameObject parentObj;

    [SerializeField]
    private int MaxRollingCount = 10;

    private int rewardIdx = -1;
    private float targetAngle;
    private float totalAngle; // 총 회전 수
    private bool forceRollingEnd;

    private float roulletAngle
    {
        // Rotation is stored as the z Euler angle of _parent; without a parent, reads give 0 and
        // writes are dropped.
        get => _parent != null ? _parent.transform.localEulerAngles.z : 0;
        set
        {
            if (_parent != null)
                _parent.transform.localEulerAngles = new Vector3(0, 0, value);
        }
    }

    private bool startRolling;
    private float rollingTime;
    private float startAngle; // 회전 시작 각도
    private float angleRange;
    private int curRollingCount;
    private int? _gachaIDX;
    private List<GameItemReward> _rewardList;
    private int currentRewardIndex;

    public override void OnCreate(Intent it)
    {
        // Missing keys, a missing or negative gacha index, or a null or empty item list each close
        // the popup before anything is built.
        if (!it.Contains("Items") || !it.Contains("gachaIdx"))
        {
            UIPopupManager.instance.ClosePopup();
            return;
        }

        var items = it["Items"] as List<GachaItemSaleInfo>;
        _gachaIDX = it.Contains("gachaIdx") ? (int?)it["gachaIdx"] : null;
        if (!_gachaIDX.HasValue)
        {
            UIPopupManager.instance.ClosePopup();
            return;
        }

        if (!TryItemListSort(items))
        {
            UIPopupManager.instance.ClosePopup();
            return;
        }

        if (parentObj != null)
        {
            var mesh2d = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01", parentObj);
            if (mesh2d != null)
            {
                mesh2d.transform.localPosition = new Vector3(1000, -287, 0);
                mesh2d.transform.localScale = new Vector3(8, 8, 1);
                var anim = mesh2d.GetComponent<Mesh2DAnimation>();
                if (anim != null)
                {
                    anim.SetActiveMouth(false);
                }
            }
        }

        SetOnOK(it);
        SetOnCancel(it);
        RefreshUI();
        CreateRouletteItems();
    }

    private bool TryItemListSort(List<GachaItemSaleInfo> gachaItems)
    {
        if (_gachaIDX.Value < 0 || (gachaItems == null) || gachaItems.Count <= 0)
        {
            return false;
        }

        // Keeps the non-main-option items in their order and appends only the first ALL_STAT item,
        // so that prize always takes the last slice; any further ALL_STAT items are dropped.
        _items = gachaItems.FindAll(item => !IsMainOptionType(item.GameItemID));
        var mainOpt = gachaItems.Find(item => IsMainOptionType(item.GameItemID));
        if (mainOpt != null)
        {
            _items.Add(mainOpt);
        }

        return true;
    }

    private void ResetRoulettePopup()
    {
        RefreshUI();
        _rewardList = null;
    }

    private void CreateRouletteItems()
    {
        var path = Constants.instance.GetPrefabPath(eUISourceType.LISTITEM, "RouletteItem");

        for (int i = 0; i < _items.Count; i++)
        {
            var item = GameObjectUtils.AttatchObject<UIRouletteItem>(_parent, path);
            item.OnCreate(_items[i].GameItemID, _items[i].GameItemType, _items[i].GameItemAmount, i, _items.Count);
        }
    }

    private void RefreshUI()
    {
        var availabeCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendPointGachaAvailableCount();
        // A draw is possible only while the used count is below the available count and friend
        // points cover the FRIEND_POINT_GACHA_PRICE constant. Retry stays disabled during a spin
        // either way.
        var hasSpandPoint = (PCDataManager.instance.FriendPointGachCount < availabeCount) && PCDataManager.instance.FriendPoint >= BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items[Marlboro.Constants.ConstantsType.FRIEND_POINT_GACHA_PRICE];
        _retryButton.isEnabled = hasSpandPoint && !startRolling;

        _remainChanceLabel.text = StringTable.Instance.Format("Popup_FriendPointRoulette_Title", availabeCount - PCDataManager.instance.FriendPointGachCount);
        _reamainPotinLabel.text = StringTable.Instance.Format("Popup_LooterLeagueRank_FriendsPointRewardGuide_Color", PCDataManager.instance.FriendPoint);
        var priceId = hasSpandPoint? "Popup_FriendPointRoulette_Button_SpandPoint" : "Popup_LooterLeagueRank_RankTap_Button_FriendGacha_PointNone";
        _price.text = StringTable.Instance.Format(priceId, BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items[Marlboro.Constants.ConstantsType.FRIEND_POINT_GACHA_PRICE]);
        _cancelButton.isEnabled = true && !startRolling;
    }

    public override void OnClose()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
    }

    public override void OnCancel()
    {
        // Cancel is ignored on the frame Escape is pressed, so the back key does not close this
        // popup through OnCancel.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
        base.OnCancel();
    }

    public void OnBuyFriendGacha()
    {
        if (PCDataManager.instance.FriendPointGachCount >= BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendPointGachaAvailableCount())
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_FriendPointProductLimitGuide_Title"), StringTable.Instance.GetItem("Popup_FriendPointProductLimitGuide_Desc"));
            return;
        }

        // Both buttons stay disabled until the reply arrives; on failure, ResetRoulettePopup calls
        // RefreshUI, which re-enables them.
        _retryButton.isEnabled = false;
        _cancelButton.isEnabled = false;

        MaldivesUnity.MaldivesFriend.OnRequestFriendGacha((result, reward_list) =>
        {
            if (!result.isSuccess || reward_list == null || reward_list.Count <= 0)
            {
                ResetRoulettePopup();
                return;
            }

            _rewardList = reward_list;

            //메인 옵션이 아니라면 일단 리워드 아이템을 돌리자
            if (!IsMainOptionType(reward_list[0].ID))
            {
                // A normal reward must match a slice on id, type and amount; a main-option reward
                // maps to the main-option slice whatever its amount.
                rewardIdx = _items.FindIndex(item => item.GameItemID == reward_list[0].ID && item.GameItemType == reward_list[0].TYPE && item.GameItemAmount == reward_list[0].VALUE);
            }
            else
            {
                rewardIdx = _items.FindIndex(item => IsMainOptionType(item.GameItemID));
            }

            // A reward with no matching slice closes the popup without spinning.
            if (rewardIdx == -1)
            {
                UIPopupManager.instance.ClosePopup();
                return;
            }

            // Rolling runs before RefreshUI, so startRolling is already true and both buttons stay
            // disabled for the spin.
            Rolling();
            RefreshUI();

            if (UIPopupManager.instance.IsShowPopup("FriendListPopup"))
            {
                var popup = UIPopupManager.instance.GetPopupActivity("FriendListPopup");
                popup.gameObject.SendMessage("RefreshUI");
            }
        });
    }

    private void ShowRewardPopup()
    {
        if (_rewardList == null || _rewardList.Count == 0)
        {
            return;
        }

        currentRewardIndex = 0;
        OnRewardPopupOk();
    }

    private void OnRewardPopupOk()
    {
        // Past the last reward the chain ends, and the profile, attributes and this UI are
        // refreshed.
        if (_rewardList == null || currentRewardIndex >= _rewardList.Count)
        {
            PCDataManager.instance.RefreshProfile();
            MaldivesCore.Instance.CallRefreshAttribute();
            RefreshUI();
            return;
        }

        var nextCallback = new OnClickAction(OnRewardPopupOk);
        var it = new Intent();

        var reward = _rewardList[currentRewardIndex];
        // A main-option reward shows one glove result popup with the whole list and moves the
        // index past the end, so its OK finishes the chain. Any other reward gets its own popup
        // whose ON_OK calls back here for the next one.
        if (IsMainOptionType(reward.ID))
        {
            it["ITEMS"] = _rewardList;
            it["TITLE"] = StringTable.Instance.GetItem("Popup_RewardConfrim_Title");
            it["SPRITENAME"] = "TCH_gacha_ico_FriendPoint";
            it["ManageBtnActive"] = false;
            it["PRICE_ITEM"] = null;
            UIPopupUtil.ShowGloveResultPopup(it, OnRewardPopupOk);
            currentRewardIndex = _rewardList.Count;
        }
        else
        {
            var rewardItem = new CommonReward(reward);
            var popupTitle = StringTable.Instance.GetItem("Popup_RewardConfrim_Title");
            var popupDescription = StringTable.Instance.GetItem("Popup_LooterLeagueRank_RewardGetTooltip");
            it["ON_OK"] = nextCallback;
            UIPopupUtil.ShowRewardPopup(rewardItem, popupTitle, popupDescription, it);
            currentRewardIndex++;
        }
    }

    //메인 옵션 인가
    private bool IsMainOptionType(int id)
    {
        // Main option means the item's table entry has category ALL_STAT; unknown ids count as
        // normal items.
        var data = GameItemTable.Instance.GetItemData(id);
        if (data == null || data.category != GameItemCategory.ALL_STAT)
        {
            return false;
        }

        return true;
    }

    public void ForceRollingEnd()
    {
        if (!startRolling)
        {
            return;
        }

        var curveKeyframe = _rollingCurve.keys[_rollingCurve.length - 1]; // 마지막 커브 값
        var maxRollingTime = curveKeyframe.time - 3f;
        // Skipping is allowed only between 1.5 s into the spin and 3 s before the curve's last
        // key, and only once per spin.
        if (rollingTime < 1.5f || rollingTime > maxRollingTime)
        {
            return;
        }

        if (forceRollingEnd)
        {
            return;
        }

        // Replaces the many turns with two while keeping the same slice, since 720 degrees is
        // whole turns. For example, target 135 turns 3735 into 855. The remaining 3 s of the curve
        // then end on that slice.
        totalAngle = targetAngle + (360 * 2);
        this.rollingTime = maxRollingTime;
        forceRollingEnd = true;
    }

    public void Rolling()
    {
        // With 8 items, each slice is 45 degrees and the random offset stays within ±20.5 degrees,
        // which is half a slice less 2 and keeps the stop clear of slice edges. So reward index 3
        // aims at 114.5 to 155.5 degrees, and ten extra turns (MaxRollingCount) are added.
        angleRange = 360f / _items.Count;

        float halfAngle = (angleRange * 0.5f) - 2f;
        targetAngle = (rewardIdx * angleRange) + UnityEngine.Random.Range(-halfAngle, halfAngle);
        totalAngle = 360 * MaxRollingCount + targetAngle;
        startAngle = roulletAngle;
        startRolling = true;
        forceRollingEnd = false;
        rollingTime = 0f;
    }

    void Update()
    {
        if (!startRolling)
        {
            return;
        }

        // The curve maps elapsed time to a blend factor; Mathf.Lerp clamps it to 0..1 and turns
        // the wheel toward -totalAngle, in the negative z direction.
        var curveValue = _rollingCurve.Evaluate(this.rollingTime); // 현재 시간에 따른 커브 값
        var currentangle = Mathf.Lerp(startAngle, -totalAngle, curveValue); // 총 회전 수만큼 회전

        // The tick sound plays whenever the angle crosses into another slice-sized step.
        if (curRollingCount != Mathf.FloorToInt(currentangle / angleRange))
        {
            curRollingCount = Mathf.FloorToInt(currentangle / angleRange);
            AudioController.Play("UI_Rullet_Loop");
        }

        this.roulletAngle = currentangle; // 회전 각을 오브젝트에 설정
        rollingTime += Time.deltaTime; // 시간 업데이트

        var curveKeyframe = _rollingCurve.keys[_rollingCurve.length - 1]; // 마지막 커브 값
        // The spin ends at the curve's last key time, and OnRollingEnd then snaps to -totalAngle
        // whatever the curve's final value is.
        if (rollingTime >= curveKeyframe.time)
        {
            this.OnRollingEnd(); // 회전이 끝났을 때 실행
        }
    }

    private void OnRollingEnd()
    {
        // This guard keeps the end sound and the reward chain from running twice for one spin.
        if (!startRolling)
        {
            return;
        }

        roulletAngle = -totalAngle; // 회전 종료 시 최종 각도 설정
        AudioController.Play("UI_Rullet_End");
        startRolling = false;

        ShowRewardPopup();
    }
}
