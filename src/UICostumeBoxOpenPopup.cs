/*
 * Shows the results of opening a costume box, one reward at a time, on top of UIBoxOpenPopupBase.
 * On creation it totals the value of gift-receipt rewards and shows that total only when it is
 * positive. Rewards with no OriginalItemId count as new and sort first. For each reward played,
 * DoPlayReward sets the costume name, the rarity background and the rarity particle effects before
 * the base class runs. The wear button closes the popup and opens the costume shop.
 */
using Marlboro;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Marlboro.StringTable;
using UnityEngine;

public class UICostumeBoxOpenPopup : UIBoxOpenPopupBase
{
    [SerializeField]
    private Color32[] _bgColor;

    [SerializeField]
    private UISprite _openResultBG;

    [SerializeField]
    private GameObject[] _fxRarity;

    [SerializeField]
    private GameObject exchangeAmountObject;

    [SerializeField]
    private UILabelHelper exchangeAmountLabel;

    public override void OnCreate(Intent it)
    {        
        base.OnCreate(it);
        var exchangeAmount = 0;
        // Sums OriginalItemValue over every reward whose ID is the gift-receipt item, so several
        // such rewards add up.
        for (var i = 0; i < _rewardTotal.Count; i++)
        {
            var rewardItem = _rewardTotal[i];
            if (rewardItem.ID == ConsumeItemTable.Instance.GetGiftReceitItemID())
            {
                exchangeAmount += rewardItem.OriginalItemValue;
            }
        }
        exchangeAmountLabel.DoRefresh(exchangeAmount);
        exchangeAmountObject.SetActive(exchangeAmount > 0);
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Rewards with OriginalItemId 0 sort before those with a nonzero OriginalItemId. For example,
    /// a.OriginalItemId 0 and b.OriginalItemId 5 gives -1. When both are in the same group, they
    /// are ordered by DrectionSort of their ItemTable entries, looked up by OriginalItemId when
    /// that is set and by ID otherwise.
    /// </summary>
    protected override int CompareI(GameItemReward a, GameItemReward b)
    {
        int aID = a.OriginalItemId != 0 ? a.OriginalItemId : a.ID;
        int bID = b.OriginalItemId != 0 ? b.OriginalItemId : b.ID;

        int result = 0;

        if (a.OriginalItemId != 0 && b.OriginalItemId == 0)
        {
            result = 1;
        }
        else if (a.OriginalItemId == 0 && b.OriginalItemId != 0)
        {
            result = -1;
        }
        else
        {
            result = ItemTable.Items[aID].DrectionSort.CompareTo(ItemTable.Items[bID].DrectionSort);
        }

        return result;
    }

    protected override bool IsNew(GameItemReward rewardData)
    {
        return rewardData.OriginalItemId == 0;
    }

    protected override void DoPlayReward(int currentIndex)
    {
        // All rarity effects are switched off first, so no effect from the previous reward stays
        // visible.
        GameItemReward item = _rewardTotal[currentIndex];
        for (int i = 0; i < _fxRarity.Length; i++)
        {
            _fxRarity[i].SetActive(false);
        }

        // Uses the original item's costume data when the reward carries an OriginalItemId.
        int ID = item.OriginalItemId == 0 ? item.ID : item.OriginalItemId;
        CostumeItemData costume = CostumeItemTable.Instance.Get(ID);
        if (costume != null)
        {
            _itemName.DoRefresh(StringTable.Instance.GetItem(costume.nameID));
            // Rarity is 1-based, so rarity 3 uses _bgColor[2] and _fxRarity[2]. Rarity must lie
            // within both arrays.
            _openResultBG.color = _bgColor[costume.rarity - 1];
            ParticleSystem particleSystem = null;
            for (int i = 0; i < _fxRarity.Length; i++)
            {
                _fxRarity[i].SetActive(i + 1 == costume.rarity);
                for (int j = 0; j < _fxRarity[i].transform.childCount; j++)
                {
                    // Clearing, rewinding and replaying each child particle system restarts the
                    // effect from its beginning for every reward.
                    particleSystem = _fxRarity[i].transform.GetChild(j).GetComponent<ParticleSystem>();
                    if (particleSystem != null)
                    {
                        particleSystem.Clear();
                        particleSystem.time = 0f;
                        particleSystem.Play();
                    }
                }
            }
        }
        else
        {
            // With no costume data, the name is blank and the rarity-1 visuals are used.
            _itemName.DoRefresh(string.Empty);
            _openResultBG.color = _bgColor[0];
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
        }

        // The base call runs only after the visuals for this reward are set.
        base.DoPlayReward(currentIndex);
    }

    public void OnClickWear()
    {
        OnPopupCancel();
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        MonoSingleton<GameManager>.instance.Goto("ShowCostumeShop");
    }
}
