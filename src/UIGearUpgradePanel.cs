using System.Collections.Generic;
using Champion.UI;
using MaldivesUnity;
using Marlboro.GameItem;
using UnityEngine;

/// <summary>
/// The gear upgrade screen: the gear to upgrade (the scene context's TARGET_GEAR when a gear's detail
/// view sent it, kept as GloveUpgradeMode.targetItem), the gears that can
/// be spent on it (not the target, not equipped, not kept from being material) in a list where the
/// player picks them, the gold and experience of the picks, and the upgrade button that sends the pick. The tutorial reads the target and
/// the material list (tutorialGearTarget, tutorialGearList) to check that its glove is offered.
/// </summary>
public class UIGearUpgradePanel : UIPanelActivity
{
	[SerializeField]
	private UIGearListItem targetView;

	[SerializeField]
	private UIRecyclingScrollView scrollView;

	[SerializeField]
	private UIButton upgradeButton;

	[SerializeField]
	private GameObject emptyGuide;

	/// <summary>
	/// The gold the picks cost and the experience they give the target (CommonLogicFunc's level-up rules).
	/// </summary>
	[SerializeField]
	private UILabel priceLabel;

	[SerializeField]
	private UILabel expLabel;

	/// <summary>
	/// The price type the upgrade is paid in.
	/// </summary>
	[SerializeField]
	private string priceType = "G";

	private readonly List<GearItem> materials = new List<GearItem>();

	private readonly List<GearItem> picked = new List<GearItem>();

	public GearItem tutorialGearTarget { get; private set; }

	public List<GearItem> tutorialGearList
	{
		get { return materials; }
	}

	public override void OnEnter()
	{
		base.OnEnter();
		Intent context = MonoSingleton<GameManager>.instance.GetContext();
		if (context != null && context.Contains("TARGET_GEAR"))
		{
			GloveUpgradeMode.targetItem = context.GetValue<GearItem>("TARGET_GEAR");
		}
		picked.Clear();
		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();
		GearItem target = GloveUpgradeMode.targetItem;
		tutorialGearTarget = target != null ? MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(target.sn) : null;
		if (targetView != null)
		{
			targetView.init(tutorialGearTarget, gameObject, false);
		}

		materials.Clear();
		if (tutorialGearTarget != null)
		{
			List<GameItem> items = new List<GameItem>(MaldivesInventory.GetItems(GameItemCategory.GEAR));
			items.Sort(GameItemManager.SortGlove);
			foreach (GameItem item in items)
			{
				GearItem gear = item as GearItem;
				if (gear != null && CanSpend(gear))
				{
					materials.Add(gear);
				}
			}
		}
		picked.RemoveAll(g => !materials.Contains(g));

		if (scrollView != null)
		{
			scrollView.Initialization(materials.Count, OnScrolling);
		}
		if (emptyGuide != null)
		{
			emptyGuide.SetActive(materials.Count == 0);
		}
		RefreshButton();
	}

	private bool CanSpend(GearItem gear)
	{
		if (gear.sn == tutorialGearTarget.sn || gear.NotMaterial)
		{
			return false;
		}
		GearItemData data = GameItemTable.Instance.GetItemData(gear.id) as GearItemData;
		if (data == null || GloveDataExtension.GloveDataExt.IsDisableMaterial(data, DisableMaterial.GLOVE_UPGRADE))
		{
			return false;
		}
		return !MonoSingleton<GameItemManager>.instance.IsEquip(gear);
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		UIGearListItem row = item.GetComponent<UIGearListItem>();
		if (row == null || index < 0 || index >= materials.Count)
		{
			return;
		}
		row.init(materials[index], gameObject, OnPick, 1m);
		row.SetSelectMark(picked.Contains(materials[index]));
		row.SetDragScrollView();
	}

	private void OnPick(UIGearListItem row)
	{
		if (row.Item == null)
		{
			return;
		}
		bool select = !picked.Contains(row.Item);
		if (select)
		{
			picked.Add(row.Item);
		}
		else
		{
			picked.Remove(row.Item);
		}
		row.SetSelectMark(select);
		RefreshButton();
	}

	private void RefreshButton()
	{
		if (priceLabel != null)
		{
			priceLabel.text = Marlboro.Common.CommonLogicFunc.GetGloveLevelUpPrice(tutorialGearTarget, picked).ToString("n0");
		}
		if (expLabel != null)
		{
			long exp = 0;
			foreach (GearItem material in picked)
			{
				exp += Marlboro.Common.CommonLogicFunc.GetGloveLevelUpExp(tutorialGearTarget, material, false);
			}
			expLabel.text = exp.ToString("n0");
		}
		if (upgradeButton != null)
		{
			upgradeButton.isEnabled = tutorialGearTarget != null && picked.Count > 0
				&& MonoSingleton<GameItemManager>.instance.CheckGloveLevelUp(tutorialGearTarget.sn, picked.ConvertAll(g => g.sn));
		}
	}

	/// <summary>
	/// The upgrade button: spends the gears picked on the target.
	/// </summary>
	public void OnClickUpgrade()
	{
		if (tutorialGearTarget == null || picked.Count == 0)
		{
			return;
		}
		List<long> sns = picked.ConvertAll(g => g.sn);
		if (!MonoSingleton<GameItemManager>.instance.CheckGloveLevelUp(tutorialGearTarget.sn, sns))
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.RequestGearUpgrade(tutorialGearTarget.sn, sns, priceType, OnUpgraded);
	}

	private void OnUpgraded(Intent it)
	{
		picked.Clear();
		GearItem result = it["ITEM"] as GearItem;
		if (result != null)
		{
			GloveUpgradeMode.targetItem = result;
		}
		Refresh();
	}
}
