using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Champion.UI;
using Marlboro.Xml;
using Marlboro.Box;
using Marlboro.Rewards;
using Marlboro.GameItem;

public abstract class UIBoxOpenPopupBase : UIPopupActivity
{
    /// <summary>
    /// One grid layout option. Its capacity is parsed from the serialized name, and each UIGrid in
    /// grids holds one line of slots.
    /// </summary>
    [Serializable]
    public class GridType
    {
        [SerializeField]
        private string name;
        
        public GameObject openGrid;
        public UIGrid[] grids;

        /// <summary>
        /// A name that is not an integer gives 0, because TryParse sets count to 0 on failure.
        /// </summary>
        public int maxCount
        {
            get
            {
                int count = 0;
                int.TryParse(name, out count);
                return count;
            }
        }

        public int lineCount
        {
            get { return grids.Length; }
        }
    }

    [SerializeField] 
    private Transform parentSlot;

    [SerializeField]
    protected UILabelHelper _boxName;
    [SerializeField]
    protected UITexture _boxTexture;

    [SerializeField]
    private GameObject nextTouchPanel;
    [SerializeField]
    private GameObject skip;
    [SerializeField]
    private GameObject boxResult;
    [SerializeField]
    private GameObject boxOpen;
    [SerializeField]
    private GameObject allBoxOpen;
    [SerializeField]
    private GameObject _rewardOpenSlot;
    [SerializeField]
    protected UILabelHelper _itemName;
    
    [SerializeField]
    protected GridType[] gridTypes;
    
    [SerializeField]
    private GameObject[] listOpenResultDoTween;

    protected List<GameItemReward> _rewardI = new List<GameItemReward>();
    protected List<GameItemReward> _rewardOther = new List<GameItemReward>();
    protected List<GameItemReward> _rewardTotal = new List<GameItemReward>();
    
    protected int _boxID;
    
    protected BoxData _boxData;
    /// <summary>
    /// Index into _rewardTotal of the reward being revealed; it reaches _maxRewardIndex once every
    /// reward has been passed.
    /// </summary>
    protected int _currentRewardIndex;

    protected int _maxRewardIndex
    {
        get { return _rewardTotal.Count; }
    }
    /// <summary>
    /// True while the current reward's result tween counts as running, so the next tap completes it
    /// instead of advancing.
    /// </summary>
    protected bool _playing;
    
    protected System.Action _endAction;
    
    public override void OnCreate(Intent it)
    {
        List<GameItemReward> list = it["REWARD_LIST"] as List<GameItemReward>;
        // The as cast leaves _endAction null when ACTION holds no System.Action, and OnPopupCancel
        // then skips the call.
        _endAction = it["ACTION"] as System.Action;
        SortRewardList(list);

        _currentRewardIndex = 0;
        _playing = false;
        _boxID = (int)it["BOX_ID"];
        _boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(_boxID);

        string boxName = string.Empty;
        if (_boxData != null)
        {
            boxName = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(_boxData.BoxName);
            _boxTexture.Set(_boxData);
            AudioController.Play(_boxData.BGM);
        }

        _boxName.DoRefresh(boxName);
        
        // Starts in the closed-box state, with only boxOpen shown until OnNextTapTouchOpenBox.
        skip.SetActive(false);
        boxResult.SetActive(false);
        boxOpen.SetActive(true);
        allBoxOpen.SetActive(false);
        nextTouchPanel.SetActive(false);
    }

    protected void SetGrid(int maxCount)
    {
        // The first pass hides every openGrid and picks the smallest layout whose capacity is at
        // least maxCount. For 7 rewards with layouts of 5, 10 and 15, the 10 layout wins.
        GridType gridType = null;
        
        int maxItemCount = int.MaxValue;
        
        for (int i = 0; i < gridTypes.Length; i++)
        {
            gridTypes[i].openGrid.SetActive(false);
            if (maxCount <= gridTypes[i].maxCount && gridTypes[i].maxCount < maxItemCount)
            {
                gridType = gridTypes[i];
                maxItemCount = gridType.maxCount;
            }
        }
        
        // No layout is large enough, so the second pass takes the one with the largest capacity
        // instead.
        if (gridType == null)
        {
            int minCount = int.MinValue;
            
            for (int i = 0; i < gridTypes.Length; i++)
            {
                if (gridTypes[i].maxCount > minCount)
                {
                    gridType = gridTypes[i];
                    
                    minCount = gridType.maxCount;
                }
            }
        }

        gridType.openGrid.SetActive(true);
        
        // Holds cumulative end indices per line. For 7 rewards over 3 lines, the lines get 3, 2
        // and 2 (the remainder of 1 goes to the first line), stored as 3, 5 and 7.
        int[] spliteLineCount = new int[gridType.lineCount];
        int remainNumber = maxCount % gridType.lineCount;
        int beforeNumber = 0;
        for (int i = 0; i < gridType.lineCount; i++)
        {
            spliteLineCount[i] = maxCount / gridType.lineCount;
            if (remainNumber > i)
            {
                spliteLineCount[i]++;
            }

            spliteLineCount[i] += beforeNumber;
            beforeNumber = spliteLineCount[i];
        }

        for(int i=0; i<_rewardTotal.Count; i++)
        {
            Transform child = null;

            child = GetOpenSlotItem(_rewardTotal[i]).transform;
            
            if(child != null)
            {
                for (int j = 0; j < spliteLineCount.Length; j++)
                {
                    // Reward i goes to the first line whose end index exceeds i. The last line
                    // also takes anything past the final end, for example when the fallback layout
                    // is too small.
                    if (i < spliteLineCount[j] || j == spliteLineCount.Length - 1)
                    {
                        child.SetParent(gridType.grids[j].transform);
                        break;
                    }
                }
                // Reset after reparenting so each slot starts at its line's origin before
                // Reposition lays the line out.
                child.localEulerAngles = Vector3.zero;
                child.localPosition = Vector3.zero;
                child.localScale = Vector3.one;
            }
        }
        
        for(int i=0; i<gridType.grids.Length; i++)
        {
            gridType.grids[i].Reposition();
        }
    }
    
    protected GameObject GetOpenSlotItem(GameItemReward rewardData)
    {
        // Each call builds a new slot from the _rewardOpenSlot template, with a CommonRewardIcon
        // loaded from Resources as its child.
        GameObject prefab = Instantiate(_rewardOpenSlot);
        prefab.SetActive(true);

        string resource = string.Format("Prefabs/UI/UIItems/CommonRewardIcon");
        GameObject obj = Instantiate(UnityEngine.Resources.Load<GameObject>(resource));
        obj.transform.SetParent(prefab.transform);
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        UICommonRewardIcon reward = prefab.GetComponentInChildren<UICommonRewardIcon>();
        
        if (reward != null)
        {
            bool isNew = IsNew(rewardData);
            reward.Init(rewardData, isNew, true);
        }

        return prefab;
    }

    protected void SortRewardList(List<GameItemReward> list)
    {
        // All three lists are cleared first, so a second call replaces the order instead of
        // appending to it.
        _rewardI.Clear();
        _rewardOther.Clear();
        _rewardTotal.Clear();
        for(int i=0; i<list.Count; i++)
        {
            if (list[i].TYPE == "I")
            {
                _rewardI.Add(list[i]);
            }
            else
            {
                _rewardOther.Add(list[i]);
            }
        }
        _rewardI.Sort(CompareI);
        _rewardOther.Sort(CompareOhter);
        
        _rewardTotal.AddRange(_rewardOther);
        _rewardTotal.AddRange(_rewardI);
    }

    private int CompareOhter(Marlboro.Rewards.GameItemReward a, Marlboro.Rewards.GameItemReward b)
    {
        return BaseTable<int, List<Marlboro.Rewards.RewardItem>, Marlboro.Rewards.RewardContainer, Marlboro.Rewards.RewardTable>.Instance.GetSortNum(a.TYPE).CompareTo(BaseTable<int, List<Marlboro.Rewards.RewardItem>, Marlboro.Rewards.RewardContainer, Marlboro.Rewards.RewardTable>.Instance.GetSortNum(b.TYPE));
    }
    
    protected virtual int CompareI(GameItemReward a, GameItemReward b)
    {
        return BaseTable<int, GameItemInfo, ItemContainer, ItemTable>.Items[a.ID].DrectionSort.CompareTo(BaseTable<int, Marlboro.GameItem.GameItemInfo, Marlboro.GameItem.ItemContainer, Marlboro.GameItem.ItemTable>.Items[b.ID].DrectionSort);
    }

    protected abstract bool IsNew(GameItemReward rewardData);
    
    protected virtual void DoPlayReward(int currentIndex)
    {
        Marlboro.Rewards.GameItemReward rewardData = _rewardTotal[currentIndex];
        string sfx = "UI_BoxItem_good";
        Marlboro.GameItem.GameItemInfo itemInfo;

        // Ids found in the item table play their own SFX, or UI_BoxItem_good when that SFX is
        // empty. Ids not in the table play the coin-increase sound.
        if (BaseTable<int, GameItemInfo, ItemContainer, ItemTable>.Items.TryGetValue(rewardData.ID, out itemInfo))
        {
            if (itemInfo.SFX.Equals(string.Empty))
            {
                sfx = "UI_BoxItem_good";
            }
            else
            {
                sfx = itemInfo.SFX;
            }
        }
        else
        {
            sfx = "Global_UI_Coin_Increase";
        }
        AudioController.Play(sfx);
		
        bool isNew = IsNew(rewardData);
        // The single reveal slot is created for the first reward and reused afterwards by
        // re-initialising its icon.
        if (parentSlot.childCount == 0)
        {
            string resource = string.Format("Prefabs/UI/UIItems/CommonRewardIcon");
            GameObject obj = Instantiate(UnityEngine.Resources.Load<GameObject>(resource));
            UICommonRewardIcon reward = obj.GetComponent<UICommonRewardIcon>();
            
            if (reward != null)
            {
                reward.Init(rewardData, isNew, true);
            }
            
            obj.transform.SetParent(parentSlot);
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }
        else
        {
            UICommonRewardIcon rewardIcon = parentSlot.GetChild(0).GetComponent<UICommonRewardIcon>();
            if (rewardIcon != null)
            {
                rewardIcon.Init(rewardData, isNew, true);
            }
        }
        
        DoRestartBoxOpenResultTween();
    }

    private void DoRestartBoxOpenResultTween()
    {
        // Only groups active in the hierarchy restart, whereas DoEndBoxOpenResultTween completes
        // the tweens of every group.
        for (int i = 0; i < listOpenResultDoTween.Length; i++)
        {
            if (listOpenResultDoTween[i].activeInHierarchy == false)
                continue;
            DOTweenAnimation[] doTweenAnimations = listOpenResultDoTween[i].GetComponentsInChildren<DOTweenAnimation>();
            foreach (DOTweenAnimation doTweenAnimation in doTweenAnimations)
            {
                doTweenAnimation.DORestart(false);
            }
        }
    }
    
    protected void DoEndBoxOpenResultTween()
    {
        for (int i = 0; i < listOpenResultDoTween.Length; i++)
        {
            DOTweenAnimation[] doTweenAnimations = listOpenResultDoTween[i].GetComponentsInChildren<DOTweenAnimation>();
            foreach (DOTweenAnimation doTweenAnimation in doTweenAnimations)
            {
                doTweenAnimation.DOComplete();
            }
        }
    }

    public virtual void OnNextTapTouchOpenBox()
    {
        if (_boxData != null)
        {
            AudioController.Stop(_boxData.BGM);
        }
        skip.SetActive(true);
        boxOpen.SetActive(false);
        boxResult.SetActive(true);
        _playing = true;
        DoPlayReward(_currentRewardIndex);
    }

    public void OnNextTapTouchOpenResult()
    {
        // Each reward takes two taps: with _playing true a tap completes its tweens, and with it
        // false a tap moves on. For 2 rewards: reveal 0, complete, reveal 1, complete, advance to
        // index 2 which ends playback, and the next tap calls OnSkip.
        if (_currentRewardIndex < _maxRewardIndex)
        {
            if (_playing)
            {
                DoEndBoxOpenResultTween();
                _playing = false;
            }
            else
            {
                _currentRewardIndex++;
                if (_currentRewardIndex < _maxRewardIndex)
                {
                    _playing = true;
                    DoPlayReward(_currentRewardIndex);
                }
                else
                    _playing = false;
            }
        }
        else if (_playing)
        {
            _playing = false;
        }
        else
        {
            OnSkip();
        }
    }

    public void EndBoxOpen()
    {
        nextTouchPanel.SetActive(true);
    }

    /// <summary>
    /// Hides the single-reward view and lays out every reward at once, whatever index playback had
    /// reached.
    /// </summary>
    public virtual void OnSkip()
    {
        skip.SetActive(false);
        boxResult.SetActive(false);
        allBoxOpen.SetActive(true);
        AudioController.Play("UI_BoxItem_spread");
        SetGrid(_maxRewardIndex);
    }
    
    public virtual void OnPopupCancel()
    {
        // OnCancel runs before _endAction, which is called only when non-null.
        OnCancel();
        if (_endAction != null)
            _endAction();
    }
}
