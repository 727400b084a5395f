/*
 * Represents one slot of a skill tree panel. The slot index selects an entry in the player's skill
 * preset. No preset, or no entry, means the slot is locked, and an entry marked equipped supplies
 * the shown skill. Init stores the index and panel and must run first. Refresh re-reads the skill,
 * then updates the lock icon, skill icon, indicator, outline and synergy effect. Clicks are
 * forwarded to the panel through SelectedSkillSlot.
 */
using UnityEngine;
using Evdebex.Skill;
using Champion.Skill;

using Marlboro.Xml;

public class UISkillTreeSlot : MonoBehaviour {
	[SerializeField]
	private UISkillIcon skillIcon;
	// lock 처리를 위한 아이콘들─ 반드시 다 넣을 필요는 없다.
	[SerializeField]
	private GameObject lockIcon;
    [SerializeField]
    private UISprite outlineSprite;
	[SerializeField]
	private bool isStance;
    [SerializeField]
    private UILabelHelper cost;
	[SerializeField]
	private GameObject indicator;
    /// <summary>
    /// The index is cast to byte for preset lookups, so values above 255 wrap (256 reads entry 0).
    /// </summary>
    public int slotIndex { get; private set; }

	private UISkillTreePanel targetPanel;
	private Evdebex.Skill.BaseSkillItem cachedSkillItem;
    private bool selectable;

	private EffectObject effect;
	private string effectName;

	public BaseSkillItem SlotSkill
	{
		get { return cachedSkillItem; }
	}

	public bool stance
	{
		get { return isStance; }
	}

	public bool isLock
	{
		get
		{
			SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
			return preset == null || preset.Get( (byte)slotIndex ) == null;
		}
	}

    public bool isEmpty
    {
        get
        {
            return cachedSkillItem == null;
        }
    }

	public void Init(int slotIdx, UISkillTreePanel target)
	{
		slotIndex = slotIdx;
		targetPanel = target;

		Refresh();
	    // Every slot starts unselectable, and this call also recomputes the outline.
	    SetSelectable(false);
	}

    public void SetUnlockPrice(int unlockPrice)
    {
        if (cost != null)
        {
            cost.DoRefresh(unlockPrice);
        }
    }

	void OnClick()
	{
		if (targetPanel == null)
			return;

		targetPanel.SelectedSkillSlot(this);
	}

	public void SetSelectable( bool active )
	{
		selectable = active;

		RefreshOutline();
	}

	BaseSkillItem GetEquipSkill()
	{
		SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
		if (preset != null)
		{
			SkillSlotItem item = preset.Get( (byte)slotIndex );
			// An entry that exists but is not equipped counts as unlocked and empty.
			if (item != null && item.IsEquipped)
				return MonoSingleton<PCDataManager>.instance.GetSkill( item.EquippedSkillId );
		}

		return null;
	}


	public void Refresh()
	{
        cachedSkillItem = GetEquipSkill();

		if (lockIcon != null)
			lockIcon.SetActive( isLock );

		if (skillIcon != null)
			skillIcon.SetSkillIcon(cachedSkillItem, null, 0, eSkillIconType.Equip);

		RefreshIndicator();
		RefreshOutline();
		RefreshSynergyEffect();
	}

	void RefreshIndicator()
	{
		if (indicator != null)
		{
			bool active = !isLock && isEmpty;

			indicator.SetActive( active );
		}
	}

	void RefreshOutline()
	{
		if (outlineSprite != null)
		{
            // The outline shows only on unlocked slots that are empty or selectable. A locked slot
            // never shows it, even when selectable.
            bool active = !isLock && (isEmpty || selectable);

            outlineSprite.gameObject.SetActive(active);
		}
	}

	void RefreshSynergyEffect()
	{
		string name = null;
		if (cachedSkillItem != null)
		{
			var SkillManager = MonoSingleton<SkillManager>.instance;

			bool isActiveSynergy = SkillManager.IsActiveSynergy( cachedSkillItem.Skill_ID );
			if (isActiveSynergy)
			{
				name = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSynergyEffectName( cachedSkillItem.Skill_ID );
			}
		}

		// An unchanged name keeps the running effect. Otherwise the old effect is destroyed, and a
		// new one is created from the SkillShop pool when a name is wanted.
		bool isSame = effectName != null && effectName.Equals(name);
		if (isSame)
			return;

		// destroy effect
		if (effect != null)
		{
			effect.Destroy();
			effect = null;
			effectName = null;
		}

		if (string.IsNullOrEmpty(name) == false)
		{
			effect = EffectObject.Create( gameObject, name, PoolExtension.PoolName.SkillShop );
			if (effect != null)
				effect.Play();
		}

		// The name is stored even if creation failed, so the same name is not retried until it
		// changes.
		effectName = name;
	}
}
