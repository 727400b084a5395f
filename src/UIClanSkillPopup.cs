/*
 * The clan's skills ("ClanSkillPopup", from the clan screen): the clan skills of the skill table as rows (a touch picks
 * one), the picked skill in the member's clan (its level, or not bought, and whether it is in a slot) and the member's
 * open clan skill slots. A manager or the master buys the skill and raises its first ability (UISkillUpgradeInfoPopup
 * shows the price); a member opens the next slot for spirit gold (UISkillSlotPurchasePopup) and equips the skill in
 * an empty slot.
 */
using Evdebex.Skill;
using MaldivesUnity;
using Marlboro.Clan;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// Builds a row per clan skill of the skill table, keeps the touched row's skill as the picked one,
/// and redraws the picked skill's panel through Refresh. Refresh runs only from callbacks: once the
/// clan info refresh answers, and again after each buy, upgrade, slot opening or equip request
/// answers. It reads everything from ClanManager, so the panel shows what the manager holds at that
/// moment. Until the first refresh answers, the detail labels and buttons stay as the prefab left
/// them.
/// </summary>
public class UIClanSkillPopup : UIPopupActivity
{
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _rowTemplate;
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UILabel _levelLabel;
    [SerializeField] private UILabel _slotLabel;
    [SerializeField] private GameObject _equippedMark;
    [SerializeField] private GameObject _buyButton;
    [SerializeField] private GameObject _upgradeButton;
    [SerializeField] private GameObject _equipButton;

    /// <summary>
    /// The picked skill; it starts as the table's first clan skill and changes on a row's touch.
    /// </summary>
    private SkillItemData _skill;

    private ClanManager cm
    {
        get { return MonoSingleton<ClanManager>.instance; }
    }

    public override void OnCreate(Intent it)
    {
        foreach (SkillItemData skill in SkillTable.Instance.FindAll(x => x.Skill_Type == SkillType.ClanSkill))
        {
            // Each row's click handler captures this copy, so it picks that row's own skill.
            SkillItemData rowSkill = skill;
            GameObject row = NGUITools.AddChild(_grid.gameObject, _rowTemplate);
            row.SetActive(true);
            row.GetComponentInChildren<UILabel>().text = StringTable.Instance.GetItem(skill.Name);
            UIEventListener.Get(row).onClick = (GameObject go) => { _skill = rowSkill; Refresh(); };
            // Only the first skill is kept as the default, because later passes find _skill
            // already set.
            _skill = _skill ?? skill;
        }
        _grid.Reposition();
        cm.RequestRefreshClanInfo((result, clanInfo, warInfo, skills, attendCount) => Refresh());
    }

    private void Refresh()
    {
        if (_skill == null)
        {
            return;
        }
        ClanSkillItem item = cm.GetClanSkillItem(_skill.Skill_ID);
        ClanSkillSlotItem slots = cm.clanSkillSlotInfo;
        // Any position above Normal counts as a manager here; only managers see Buy and Upgrade.
        bool manager = cm.myClanMemberInfo != null && cm.myClanMemberInfo.Position > (short)ClanPositionType.Normal;
        _nameLabel.text = StringTable.Instance.GetItem(_skill.Name);
        // No clan skill item for the id means the clan has not bought the skill.
        _levelLabel.text = item != null ? StringTable.Instance.Format("Scene_ClanSkill_Level", item.AbilityLevel_1) : StringTable.Instance.GetItem("Scene_ClanSkill_NotBought");
        _slotLabel.text = StringTable.Instance.Format("Scene_ClanSkill_Slots", slots != null ? slots.OpenSlotCount : 0);
        _equippedMark.SetActive(cm.IsEquippedClanSkill(_skill.Skill_ID));
        _buyButton.SetActive(manager && item == null);
        // Upgrade shows only while the first ability (index 0) is below its table maximum.
        _upgradeButton.SetActive(manager && item != null && item.AbilityLevel_1 < SkillTable.Instance.GetAbilityMaxLevel(SkillTable.Instance.GetAbilityID_byIdx(_skill.Skill_ID, 0)));
        // Equip needs the skill bought and not yet equipped, and an empty slot, meaning
        // GetEmptyClanSkillSlotIdx differs from SkillExtension.defaultSlotIndex.
        _equipButton.SetActive(item != null && !cm.IsEquippedClanSkill(_skill.Skill_ID) && cm.GetEmptyClanSkillSlotIdx() != SkillExtension.defaultSlotIndex);
    }

    public void OnBuy()
    {
        cm.RequestPurchaseClanSkill((short)_skill.Skill_ID, (result, moneyType, money, skill) => Refresh());
    }

    public void OnUpgrade()
    {
        // The next level, so an ability at level 3 asks for level 4's data and price; Upgrade is
        // only shown when the item exists.
        int level = cm.GetClanSkillItem(_skill.Skill_ID).AbilityLevel_1 + 1;
        Intent intent = new Intent();
        intent.AddIntentData<int>("SKILL_ID", _skill.Skill_ID);
        intent.AddIntentData<string>("TYPE", string.Empty);
        intent.AddIntentData<SkillAbilityItemData>("ABILITY_DATA", SkillTable.Instance.GetSkillAbilityItemData(SkillTable.Instance.GetAbilityID_byIdx(_skill.Skill_ID, 0), level));
        // The upgrade request is sent only when the info popup's OK runs.
        intent.AddIntentData<OnClickAction>("ON_OK", () => cm.RequestUpgradeClanSkill(_skill.Skill_ID, 1, level, (result, moneyType, money, skill) => Refresh()));
        UIPopupUtil.ShowPopup("SkillUpgradeInfoPopup", intent, true);
    }

    public void OnOpenSlot()
    {
        Intent intent = new Intent();
        intent.AddIntentData<PurchasePopupType>("PURCHASE_TYPE", PurchasePopupType.SkillSlot);
        intent.AddIntentData<bool>("IS_CLAN_SKILL_SLOT", true);
        // The current open slot count goes as the slot to open; with no slot info it sends 0.
        intent.AddIntentData<OnClickAction>("ON_OK", () => cm.RequestOpenClanSkillSlot((byte)(cm.clanSkillSlotInfo != null ? cm.clanSkillSlotInfo.OpenSlotCount : 0), (result, spiritGold, slot) =>
        {
            if (result.isSuccess)
            {
                // On success this closes the top popup, the slot purchase popup; Refresh runs
                // either way.
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
            }
            Refresh();
        }));
        UIPopupUtil.ShowPopup("SkillSlotPurchasePopup", intent, true);
    }

    public void OnEquip()
    {
        // The request takes one less than GetEmptyClanSkillSlotIdx returns, so a returned 2 sends
        // slot 1.
        cm.RequestUpdateClanSkillSlot((byte)(cm.GetEmptyClanSkillSlotIdx() - 1), (short)_skill.Skill_ID, (result, slot) => Refresh());
    }

    public override void OnClose()
    {
    }
}
