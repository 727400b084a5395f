/*
 * Runs the group donation screen. On entry it lists the player's spare gloves and gear that may be
 * given away, shows the group's points, the next level's ceiling and the reward box for the
 * current level, and starts a once-per-second countdown to the box reset. Taps on rows or rarity
 * toggles change one shared selection list. Every change re-sums the points that selection would
 * add and re-enables or disables the donate button. Donating may first ask for confirmation, then
 * sends the selection, rebuilds the list and labels, and shows points other members added
 * meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Marlboro;
using Marlboro.Box;
using Marlboro.Clan;
using Marlboro.GameCustomData;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Marlboro.Scheduler;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using UnityEngine;
using Champion.Game;
using Champion.UI;
using GloveDataExtension;

/// <summary>
/// OnEnter and OnExit bracket each visit, and OnExit clears the selection so no choice carries over
/// to the next visit.
/// </summary>
public class UIClanDonationPanel : UIPanelActivity
{
    [SerializeField]
    private string _strUpSound;
    [SerializeField]
    private string _strDownSound;
    [SerializeField]
    private UIRecyclingScrollView _scrollview;

    private GearItemData gearItemData;
    /// <summary>
    /// Holds the item from the most recent row tap, whether that tap selected or unselected it; the
    /// detail popup reads it.
    /// </summary>
    private GearItem lastSelected;
    /// <summary>
    /// Donatable items in display order; a scroll view row index is an index into this list, so it
    /// must be rebuilt before the view is reinitialized.
    /// </summary>
    private List<GearItem> gearItems;
    /// <summary>
    /// Sum of the points the current selection would add; zero keeps the donate button disabled.
    /// </summary>
    private int _totalAddPoint;
    [SerializeField]
    private UILabelHelper _labelCurDonationPoint;
    [SerializeField]
    private UILabelHelper _labelAddDonationPoint;
    [SerializeField]
    private UILabelHelper _labelMaxDonationPoint;
    [SerializeField]
    private UILabel _labelBoxName;
    [SerializeField]
    private UITable _table;
    [SerializeField]
    private GameObject _anotherDonate;
    [SerializeField]
    private UILabelHelper _labelAnotherDonate;

    /// <summary>
    /// Indexed by rarity value, so slot n belongs to items whose Rarity is n; null slots are
    /// skipped.
    /// </summary>
    [SerializeField]
    private UIGearRaritySelectButton[] raritySelectButtons;

    /// <summary>
    /// 선택된 아이템 리스트
    /// </summary>
    private List<GearItem> _selections;
    /// <summary>
    /// Created on first read, so callers always get a list.
    /// </summary>
    List<GearItem> selections
    {
        get
        {
            if (_selections == null)
            {
                _selections = new List<GearItem>();
            }
            return _selections;
        }
    }

    /// <summary>
    /// Set in OnEnter; every method reading clan info through it must run after that.
    /// </summary>
    private ClanManager cm;

    [SerializeField]
    private GameObject _meterialGearText;

    public override void OnEnter()
    {
        base.OnEnter();

        // Must be assigned before the refresh below, which reads the clan's donation point through
        // cm.
        cm = ClanManager.instance;
        RefreshAddDoantionPoint();
        RefreshItemList();

        // Keeps running until OnExit stops all coroutines.
        StartCoroutine("UpdateClanBoxTimer");

        int level = BaseTable<int, Marlboro.Clan.DailyClanRewardData, Marlboro.Clan.ClanRewardContainer,
            Marlboro.Clan.ClanRewardTable>.Instance.GetDonationLevel((int)ClanManager.instance.clanInfo.DonationPoint);
        int tier = 0;
        List<RewardItem> itemRewardList = null;
        BoxData box = null;

        // Level 0 still looks up the level-1 reward so a box exists for the lookup below, and its
        // name is then replaced by the no-level text; level 3 looks up level 3 with the player's
        // league tier grade.
        tier = BaseTable<int, Marlboro.Clan.DailyClanRewardData, Marlboro.Clan.ClanRewardContainer, Marlboro.Clan.ClanRewardTable>.Instance.GetDonationLevelReward(level == 0 ? 1 : level, DivisionLeagueManager.instance.myTierGrade);
        itemRewardList = BaseTable<int, List<Marlboro.Rewards.RewardItem>, Marlboro.Rewards.RewardContainer, Marlboro.Rewards.RewardTable>.Instance.GetPackageItem(tier);
        // The first item of the reward package is taken as the box to name.
        box = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(itemRewardList[0].ID);
        if (level == 0)
        {
            _labelBoxName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_ClanDonation_RewardName_DonationLvlNone");
        }
        else
        {
            string strBoxName = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_ClanDonation_RewardName_DonationLvlExsist"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(box.BoxName));
            _labelBoxName.text = strBoxName;
        }

        // Cleared for each visit; Donate sets it again just before each request.
        _beforeLevel = 0;
        _donationBtn.isEnabled = false;
        ResetRaritySelectButton();
    }
    float scoringTime = 0.25f;
    /// <summary>
    /// Every second, shows the time left until the box reset, and once the reset passes, zeroes the
    /// shown points and refreshes the ceiling and box figure.
    /// </summary>
    private IEnumerator UpdateClanBoxTimer()
    {
        long prevRemainTime = 0;
        while (true)
        {
            long remainTime = 0;
            bool isSchedule = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetScheduleRemainTime(Constants.UTCNow, Marlboro.Scheduler.eScheduleType.CLAN_BOX_TIMER, out remainTime);
            // Remaining seconds become a time span; for example 3725 seconds is 1 hour, 2 minutes
            // and 5 seconds.
            TimeSpan elapsedTime = new TimeSpan(0, 0, (int)remainTime);
            _clanBoxTimer.DoRefresh(elapsedTime.ToString(2));

            yield return new WaitForSeconds(1);
            // This compares the value fetched before the one-second wait with the previous tick's,
            // so the reset branch runs once the count reaches one second or less or wraps past the reset.
            if(prevRemainTime > 1 && (remainTime <= 1 || remainTime > prevRemainTime))
            {
                _isRewardCheck = true;
            }
            prevRemainTime = remainTime;

            if (_isRewardCheck == true)
            {
                _isRewardCheck = false;
                // Zeroes the local point count to match the reset, so the level becomes the level
                // for 0 points.
                cm.clanInfo.DonationPoint = 0;
                int level = BaseTable<int, Marlboro.Clan.DailyClanRewardData, Marlboro.Clan.ClanRewardContainer,
                    Marlboro.Clan.ClanRewardTable>.Instance.GetDonationLevel((int)cm.clanInfo.DonationPoint);

                // The ceiling is the total for the next level, capped at 5: level 0 uses 1, level
                // 2 uses 3, level 4 or above uses 5.
                long maxPoint = BaseTable<int, Marlboro.Clan.DailyClanRewardData, Marlboro.Clan.ClanRewardContainer, Marlboro.Clan.ClanRewardTable>.Instance.GetMaxDonationTotalPoint(Math.Min(level + 1, 5));

                _labelCurDonationPoint.DoRefresh(cm.clanInfo.DonationPoint);
                _labelMaxDonationPoint.DoRefresh(maxPoint);
                _table.Reposition();

                // Moves the box figure in the group scene to the recomputed level.
                ClanObjectController.SetRightBunnyBox(level);
            }
        }
    }

    public override void OnExit()
    {
		StopAllCoroutines();
        AudioController.Stop(_strDownSound);
        AudioController.Stop(_strUpSound);
        // Empties the selection so the next visit starts with nothing chosen.
        ResetSelections();
    }
    #region 로딩
    /// <summary>
    /// True once the upgrade table has been loaded by the container loader.
    /// </summary>
    bool isLoaded
    {
        get
        {
            return ContainerLoader.instance.IsLoaded(BaseTable<string, GearUpgradeItemData, GearUpgradeContainer, GearUpgradeTable>.Instance);
        }
    }

    WaitResponseItem waitLoading;

    /// <summary>
    /// A pending wait item means a load is still in progress.
    /// </summary>
    bool isLoading
    {
        get
        {
            return waitLoading != null;
        }
    }

    /// <summary>
    /// Disposes the wait item and clears it, which turns isLoading false.
    /// </summary>
    void OnLoadTable()
    {
        if (waitLoading != null)
        {
            waitLoading.Dispose();
            waitLoading = null;
        }
    }
    #endregion


    #region 선택 아이템들
    void ResetSelections()
    {
        // Clears the last tapped item too, so the detail popup has nothing to show until the next
        // row tap.
        lastSelected = null;
        if (selections != null)
        {
            selections.Clear();
        }
    }

    /// <summary>
    /// 리스트에서 글러브 선택
    /// </summary>
    /// <param name="clickObject"></param>
    public void OnListItemClick(UIGearListItem clickObject)
    {
        int exclusiveLevel = 0;
        int omegaLevel = 0;
        int needChip = 0;
        bool isSelectAdd = false;
        // Tapping a row flips its item in or out of the selection and updates its mark to match.
        if (selections.Contains(clickObject.Item))
        {
            selections.Remove(clickObject.Item);
            clickObject.SetSelectMark(false);
            isSelectAdd = false;
        }
        else
        {
            selections.Add(clickObject.Item);
            clickObject.SetSelectMark(true);
            isSelectAdd = true;
        }

        lastSelected = clickObject.Item;
        RefreshAddDoantionPoint();
        // Uses the item's rarity as an index into raritySelectButtons.
        UpdateRaritySelectButton(clickObject.Item.Rarity, isSelectAdd);
    }

    /// <summary>
    /// Adds up each selected item's point value from its item data; for example two items worth 10
    /// and 15 give 25, which shows the add label and enables the donate button.
    /// </summary>
    public void RefreshAddDoantionPoint()
    {
        _totalAddPoint = 0;
        foreach (GearItem item in selections)
        {
            GearItemData gearData = GameItemManager.instance.GetGearItemDataFromSn(item.sn);
            _totalAddPoint += gearData.HappyPointValue;
        }

        // The add label is hidden when the selection adds nothing.
        _labelAddDonationPoint.gameObject.SetActive(_totalAddPoint > 0);
        _labelAddDonationPoint.DoRefresh(_totalAddPoint);

        int level = BaseTable<int, Marlboro.Clan.DailyClanRewardData, Marlboro.Clan.ClanRewardContainer,
            Marlboro.Clan.ClanRewardTable>.Instance.GetDonationLevel((int)cm.clanInfo.DonationPoint);

        // Same next-level ceiling rule as the countdown: level plus one, capped at 5.
        long maxPoint = BaseTable<int, Marlboro.Clan.DailyClanRewardData, Marlboro.Clan.ClanRewardContainer, Marlboro.Clan.ClanRewardTable>.Instance.GetMaxDonationTotalPoint(Math.Min(level + 1, 5));

        _labelCurDonationPoint.DoRefresh(cm.clanInfo.DonationPoint);
        _labelMaxDonationPoint.DoRefresh(maxPoint);
        // Repositions the table because the label above may have just been shown or hidden.
        _table.Reposition();
        _donationBtn.isEnabled = _totalAddPoint > 0;
    }

    public void OnDetailButtonClick()
    {
        // Needs lastSelected, which is set only by a row tap and cleared by ResetSelections.
        GearItemData gearDetailData = GameItemTable.Instance.GetItemData(lastSelected.id) as GearItemData;

        Intent intent = new Intent();
        intent.AddIntentData<GearItemData>("ITEM_DATA", gearDetailData);
        intent.AddIntentData<GearItem>("ITEM", lastSelected);
        intent.AddIntentData<bool>("IS_PLAYER", true);
        UIPopupUtil.ShowPopup("UIGloveDetailPopup", intent, true);
    }

    /// <summary>
    /// An item is donatable only when its data exists, donation use is not disabled for it, it is
    /// not equipped and it is not flagged as a non-material.
    /// </summary>
    bool IsPossibleStuffGlove(GearItem item)
    {
        GearItemData itemData = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
        
        if (itemData == null)
        {
            return false;
        }
             
        // 재료 사용 불가인 글러브는 제외
        if (itemData.IsDisableMaterial(DisableMaterial.Donation))
        {
            return false;
        }
        // 장착중인 글러브는 제외
        if (GameItemManager.instance.IsEquip(item))
        {
            return false;
        }
        // 해당 글러브가 재료 사용 불가인 경우 리스트 제외
        if (item.NotMaterial)
        {
            return false;
        }

        return true;
    }
    #endregion


    /// <summary>
    /// 아이템을 서버로부터 받아와서 리스트를 갱신
    /// </summary>
    void RefreshItemList()
    {
        // Without the item manager, the list and the empty-list text are left as they were.
        if (GameItemManager.instance == null)
        {
            return;
        }

        // 클랜 담기에선 글러브만 볼수 있게 한다.
        // 보유 기어
        List<GameItem> stateGearItems = new List<GameItem>(MaldivesInventory.GetItems(GameItemCategory.Battle));
        // Items in the Battle category, copied into a new list and sorted before filtering so the
        // display order follows the glove sort.
        stateGearItems.Sort(GameItemManager.SortGlove);

        gearItems = new List<GearItem>();        
        GearItemData gearItemData = null;



        GearManagementMode Prefab_GearManagementMode = (GearManagementMode)GameModeManager.instance.FindModeByType(GameType.GearManagementMode);
        for (int i = 0; i < stateGearItems.Count; i++)
        {
            GearItem mGear = (GearItem)stateGearItems[i];

            if (mGear == null || IsPossibleStuffGlove(mGear) == false)
                continue;
            gearItemData = GameItemManager.instance.GetGearItemDataFromSn(mGear.sn);
            // After the donatable checks, only Gear and Glove types are kept.
            if(gearItemData.gearItemType == GearItemType.Gear || gearItemData.gearItemType == GearItemType.Glove)
            {
                gearItems.Add(mGear);
            }
        }

        // Sets the row count to the list size; rows are filled as they come into view through
        // OnScrolling.
        _scrollview.Initialization(gearItems.Count, OnScrolling);
        _scrollview.ResetPosition();

        // The empty-list text shows when no item can be donated.
        _meterialGearText.SetActive(gearItems.Count > 0 ? false : true);
    }

    /// <summary>
    /// 스크롤 이동 콜백
    /// </summary>
    /// <param name="item"></param>
    /// <param name="index"></param>
    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        // Called for each row the recycling view shows; index points into gearItems.
        if (item == null || item.target == null)
        {
            return;
        }

        UIGearListItem gearItem = item.GetComponent<UIGearListItem>();
        if (gearItem == null)
        {
            return;
        }

        try
        {
            GearItemData gearItemData = GameItemManager.instance.GetGearItemDataFromSn(gearItems[index].sn);
            gearItem.init(gearItems[index], gameObject, OnListItemClick, 1);
            gearItem.SetDragScrollView();
            // Rows are reused for other items, so the mark is restored from selections each time
            // instead of kept on the row.
            gearItem.SetSelectMark(selections.Contains(gearItems[index]));
        }
        catch (Exception e)
        {
        }
    }

    public void OnToggleSelectRarity(UIGearRaritySelectButton raritySelectButton)
    {
        // The callback receives the toggle's new state and the rarity it stands for.
        raritySelectButton.ToggleSelectRarity((UIToggle toggle, Rarity rarity) =>
        {
            bool exsist = false;
            // Looks for at least one listed item with this rarity before acting.
            for (int i = 0; i < gearItems.Count; i++)
            {
                if (gearItems[i].Rarity == (int)rarity)
                {
                    exsist = true;
                    break;
                }
            }

            if (!exsist)
            {
                Toast toast = Toast.Create(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_UnSelectGrade"));
                toast.Show();

                // Turns the toggle back off after the toast when no listed item has that rarity.
                raritySelectButton.SetToggle(false);
                return;
            }

            // Selects or unselects every listed item of this rarity according to the toggle's new
            // value.
            SelectAllRarity(rarity, toggle.value);
        }
        );
    }

    /// <summary>
    /// 등급이 같은 글러브를 모두 선택
    /// </summary>
    /// <param name="rarity"></param>
    private void SelectAllRarity(Rarity rarity, bool select)
    {
        // Only items whose state differs from select change, so no item is added twice or removed
        // when absent.
        for (int i = 0; i < gearItems.Count; ++i)
        {
            GearItem item = gearItems[i];
            if (item.Rarity == (int)rarity && selections.Contains(item) != select)
            {
                if (select)
                {
                    selections.Add(item);
                    //New 마크 제거
                    item.ResetNewItem();
                }
                else
                {
                    selections.Remove(item);
                }
            }
        }

        // Reinitializes the view so every visible row redraws its mark from selections, then
        // re-sums the points.
        _scrollview.Initialization(gearItems.Count, OnScrolling);
        RefreshAddDoantionPoint();
    }

    private void ResetRaritySelectButton()
    {
        // Turns every rarity toggle off, skipping null slots.
        for (int i = 0; i < raritySelectButtons.Length; ++i)
        {
            if (raritySelectButtons[i] != null)
            {
                raritySelectButtons[i].SetToggle(false);
            }
        }
    }
    /// <summary>
    /// 등급별 선택 버튼의 UI를 업데이트(선택/해제)
    /// </summary>
    /// <param name="rarity"></param>
    private void UpdateRaritySelectButton(int rarity, bool select)
    {
        // Returns when the rarity has no slot; for example rarity 5 with five buttons, at indices
        // 0 to 4, is skipped.
        if (raritySelectButtons.Length <= rarity || raritySelectButtons[rarity] == null)
        {
            return;
        }

        // Unselecting any item of a rarity turns that rarity's toggle off.
        if (select == false)
        {
            raritySelectButtons[rarity].SetToggle(false);
            return;
        }

        // The toggle turns on only when every listed item of that rarity is selected; finding one
        // unselected item returns with the toggle unchanged.
        for (int i = 0; i < gearItems.Count; ++i)
        {
            GearItem  item = gearItems[i];
            if (item.Rarity != rarity)
            {
                continue;
            }

            if (selections.Contains(item) == false)
            {
                return;
            }
        }

        raritySelectButtons[rarity].SetToggle(true);
    }
    
    [SerializeField]
    private UILabelHelper _clanBoxTimer;
    [SerializeField]
    private UICustomButton _donationBtn;

    /// <summary>
    /// Set by the countdown when one second or less remains or the reset has passed; read and
    /// cleared to reset the shown points.
    /// </summary>
    bool _isRewardCheck = false;
    int _beforeLevel = 0;
    /// <summary>
    /// Group point total before the request, used to work out what other members added.
    /// </summary>
    long _beforeDonationCount;
    public void OnTryLevelUpClick()
    {
        if (selections == null)
            return;

        if (selections.Count == 0)
        {
            Toast toast = Toast.Create(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_SelectGear"));
            toast.Show();
            return;
        }
        
        //기어컬렉션 체크 세이브 팝업
        List<long> sns = selections.Select(p => p.sn).ToList();
        // Counts exclusive and omega items among the chosen serials; if there are any, the confirm
        // popup gets Donate as its confirm action, otherwise Donate runs at once.
        GameItemManager.instance.CheckGearPremiumCount(sns, delegate (int exclusiveCount, int omegaCount)
        {
            if (exclusiveCount > 0 || omegaCount > 0)
            {
                UIPopupShortcut.ShowPremiumGearCheckPopup(UIPremiumGearCheckPopup.GearCheckType.Donate, exclusiveCount, omegaCount, Donate);
            }
            else
            {
                Donate();
            }
        });
    }

    private void Donate()
    {
        List<long> sns = selections.Select(p => p.sn).ToList();

        // The level before donating is compared with the level in the reply to pick the character
        // event.
        _beforeLevel = BaseTable<int, Marlboro.Clan.DailyClanRewardData, Marlboro.Clan.ClanRewardContainer,
            Marlboro.Clan.ClanRewardTable>.Instance.GetDonationLevel((int)ClanManager.instance.clanInfo.DonationPoint);

        _beforeDonationCount = ClanManager.instance.clanInfo.DonationPoint;
        cm.DonateItem(sns, delegate (MaldivesUnity.MaldivesResult result, int myAddDonatePoint, ClanInfo myClanInfo)
        {
            // The selection is cleared before the list and sums are rebuilt, so the new sum starts
            // from nothing selected.
            ResetSelections();
            RefreshItemList();
            RefreshAddDoantionPoint();
            ResetRaritySelectButton();

            int level = BaseTable<int, Marlboro.Clan.DailyClanRewardData, Marlboro.Clan.ClanRewardContainer,
            Marlboro.Clan.ClanRewardTable>.Instance.GetDonationLevel((int)myClanInfo.DonationPoint);
            // Reaching a higher level plays the upgrade event; otherwise the plain success event.
            if (_beforeLevel < level)
            {
                ClanObjectController.AllCharacterSendEvent("HappyUpgrade");
            }
            else
            {
                ClanObjectController.AllCharacterSendEvent("DonateSuccess");
            }


            int tier = 0;
            List<RewardItem> itemRewardList = null;
            BoxData box = null;
            
            // Same box lookup as OnEnter, using the level from the reply.
            tier = BaseTable<int, Marlboro.Clan.DailyClanRewardData, Marlboro.Clan.ClanRewardContainer, Marlboro.Clan.ClanRewardTable>.Instance.GetDonationLevelReward(level == 0 ? 1 : level, DivisionLeagueManager.instance.myTierGrade);
            itemRewardList = BaseTable<int, List<Marlboro.Rewards.RewardItem>, Marlboro.Rewards.RewardContainer, Marlboro.Rewards.RewardTable>.Instance.GetPackageItem(tier);
            box = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(itemRewardList[0].ID);
            if(level == 0)
            {
                _labelBoxName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_ClanDonation_RewardName_DonationLvlNone");
            }
            else
            {
                string strBoxName = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_ClanDonation_RewardName_DonationLvlExsist"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(box.BoxName));
                _labelBoxName.text = strBoxName;
            }

            // Points the total grew by beyond this player's own donation; for example 100 before,
            // 30 donated and 150 now gives 20, which shows the label.
            long addPoint = myClanInfo.DonationPoint - (_beforeDonationCount + myAddDonatePoint);

            _anotherDonate.SetActive(addPoint > 0);
            _labelAnotherDonate.DoRefresh(addPoint);
        });
    }

    public void OnDonationRewardTooltip()
    {
        UIPopupUtil.ShowPopup("ClanRewardScrollPopup", null, true);
    }

    public void OnCompleteTween()
    {
        // Hides the other-members label once its animation finishes.
        _anotherDonate.SetActive(false);
    }
}
