/*
 * Runs the gear grade-up screen: on entry it shows the current glove, its next grade, the gold
 * price and each required material with the owned amount. Two shortage flags, one for gold and one
 * for materials, each have a setter that recomputes the upgrade button. As a result the button is
 * on only when both flags are false. The shop button follows whether any required material is on
 * sale. A successful grade-up makes the returned gear current and switches to the effect mode.
 */
using System.Collections.Generic;
using System.Linq;
using Champion.UI;
using Champion.UI.Gear;
using MaldivesUnity;
using Marlboro.Common;
using Marlboro.GameItem;
using Marlboro.Shop;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIGearGradeUpPanel : UIPanelActivity
{
	/// <summary>
	/// One required material: its data, the amount the grade-up costs and the amount owned;
	/// shortage is true when cost exceeds own, e.g. cost 5 with 3 owned.
	/// </summary>
	private struct UpgradableStatus
	{
		public GearMaterialData data;

		public int cost;

		public int own;

		public bool shortage
		{
			get
			{
				return cost > own;
			}
		}
	}

	private GearItem _curItem;

	private GearItemData curItemData;

	[SerializeField]
	private UIGearListItem _myItem;

	[SerializeField]
	private UIGearListItem _nextItem;

	[SerializeField]
	private UILabel _nextNotice;

	[SerializeField]
	private UILabel _nextGearLevel;

	[SerializeField]
	protected UIButton buttonShop;

	[SerializeField]
	protected UIButton buttonUpgrade;

	[SerializeField]
	protected UIScoringNaturalNumber _exchangePrice;

	[SerializeField]
	protected ListItemHelper materialListHelper;

	private bool moneyShortage;

	private bool materialShortage;

	private bool materialPurchasable;

	private List<UpgradableStatus> statusList = new List<UpgradableStatus>();

	private GearItem curItem
	{
		get
		{
			return _curItem;
		}
		set
		{
			_curItem = value;
			if (value != null)
			{
				curItemData = GameItemTable.Instance.GetItemData(value.id) as GearItemData;
			}
		}
	}

	private bool MoneyShortage
	{
		get
		{
			return moneyShortage;
		}
		set
		{
			moneyShortage = value;
			InvalidateUpgradeButton();
		}
	}

	private bool MaterialShortage
	{
		get
		{
			return materialShortage;
		}
		set
		{
			materialShortage = value;
			InvalidateUpgradeButton();
		}
	}

	private bool Upgradable
	{
		get
		{
			if (MoneyShortage)
			{
				return false;
			}
			if (MaterialShortage)
			{
				return false;
			}
			return true;
		}
	}

	private bool MaterialPurchasable
	{
		get
		{
			return materialPurchasable;
		}
		set
		{
			materialPurchasable = value;
			if (buttonShop != null)
			{
				buttonShop.isEnabled = materialPurchasable;
			}
		}
	}

	private void InvalidateUpgradeButton()
	{
		if (buttonUpgrade != null)
		{
			buttonUpgrade.isEnabled = Upgradable;
		}
	}

	public override void OnEnter()
	{
		Intent context = MonoSingleton<GameManager>.instance.GetContext();
		if (context != null && context.Contains("TARGET_GEAR"))
		{
			curItem = context.GetValue<GearItem>("TARGET_GEAR");
		}
		_myItem.init(curItem, base.gameObject, false, 1m, true);
		// The next grade is found through the current item's GradeUpID, and its rarity picks the
		// description text; the level label always shows 1.
		GearItemData data = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Items[BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Items[curItem.id].GradeUpID];
		_nextItem.init(data);
		_nextNotice.text = StringTable.Instance.GetItem(string.Format("Common_Rarity{0}Equip_GradeUp_Desc", data.rarity));
		_nextGearLevel.text = string.Format(StringTable.Instance.GetItem("Icon_Equip_Lv"), 1);
		// The price sets MoneyShortage and the materials set MaterialShortage, so the button state
		// is final only after both calls.
		int gold = CommonLogicFunc.GetGearGradeUpPrice(curItemData);
		UpdateUpgradePrice(gold);
		SetUpgradeMaterials(curItemData.UpgradeMaterials);
	}

	/// <summary>
	/// Rebuilds the status list from the item's material entries, reading each owned count from the
	/// inventory.
	/// </summary>
	private void SetUpgradeMaterials(List<UpgradeMaterialData> list)
	{
		statusList.Clear();
		foreach (UpgradeMaterialData item in list)
		{
			UpgradableStatus item2 = default(UpgradableStatus);
			item2.data = BaseTable<int, GearMaterialData, GearMaterialContainer, GearMaterialTable>.Instance.Get(item.MaterialId);
			item2.cost = item.Count;
			item2.own = MaldivesInventory.GetItemCount(item.MaterialId);
			statusList.Add(item2);
		}
		RefreshMaterials();
	}

	private void InitMaterialItem(GameObject go, int index)
	{
		UIGearMaterialUpgrade component = go.GetComponent<UIGearMaterialUpgrade>();
		UpgradableStatus upgradableStatus = statusList[index];
		component.Set(upgradableStatus.data, upgradableStatus.cost, upgradableStatus.own);
	}

	public void OnGearMaterial()
	{
		Intent it = new Intent();
		UIPopupUtil.ShowPopup("GradeUpMaterialPopup", it, true);
	}

	public void OnShopClick()
	{
		Intent intent = new Intent();
		ShopCategory shopCategory = ShopCategory.None;
		// Opens the shop shortcut with ShopCategory None.
		intent.AddIntentData("ShopCategory", shopCategory);
		MonoSingleton<GameManager>.instance.Goto("ShopShortcut", intent);
	}

	public void OnExchangeClick()
	{
		if (!(curItem == null))
		{
			MonoSingleton<GameItemManager>.instance.RequestGearGradeUp(curItem.sn, OnGradeUpDone);
		}
	}

	private void OnGradeUpDone(MaldivesResult result, GearItem resultGear)
	{
		// A failed request shows the server error popup and leaves the screen as it is.
		if (!result.isSuccess)
		{
			UIPopupShortcut.CreateServerRequestFailed(result, delegate
			{
			});
			return;
		}
		curItem = resultGear;
		Intent intent = new Intent();
		intent["RESULT_GEAR"] = resultGear;
		MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GearGradeUpEffectMode, intent);
		// The upgrade button stays off after a success.
		buttonUpgrade.isEnabled = false;
	}

	private void UpdateUpgradePrice(int gold)
	{
		MoneyShortage = MonoSingleton<PCDataManager>.instance.money < gold;
		if (_exchangePrice != null)
		{
			_exchangePrice.Play(gold, 0.5f);
		}
	}

	private void RefreshMaterials()
	{
		// Each flag is an OR over all materials: one short material blocks the upgrade, and one
		// material on sale enables the shop button; an empty list leaves both false.
		bool materialShortage = false;
		bool materialPurchasable = false;
		if (statusList != null)
		{
			for (int i = 0; i < statusList.Count; i++)
			{
				UpgradableStatus value = statusList[i];
				int itemID = value.data.itemID;
				value.own = MaldivesInventory.GetItemCount(itemID);
				materialShortage |= value.shortage;
				materialPurchasable |= ShopService.IsSale(itemID);
			}
			if (materialListHelper != null)
			{
				materialListHelper.onInit = InitMaterialItem;
				materialListHelper.SetCount(statusList.Count);
			}
		}
		MaterialShortage = materialShortage;
		MaterialPurchasable = materialPurchasable;
	}
}
