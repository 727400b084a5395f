/*
 * Fills a costume preview panel from the one CostumeItemData passed to Init. Costume data, set
 * members, shop product and text come from the static tables, and ownership and equip state come
 * from GameItemManager. Init must run first: it stores item, costumeSet, the complete-set flag and
 * productData, then calls the description, image, button and animation updates in that order. The
 * description step sets exclusiveName, which the equip button step reads later. Owned costumes get
 * equip buttons and unowned ones get the purchase block; clicks are forwarded by SendMessage to
 * the target given to Init, which performs the equip or purchase.
 */
using UnityEngine;

using Champion.UI;

using Marlboro.Achievement;
using Marlboro.GameItem;
using Marlboro.Shop;
using Marlboro.StringTable;
using Marlboro.Xml;

using System;
using System.Collections.Generic;


[Obsolete("사용 안하는것으로 판단되니 참조 정리 후 제거합시다.")]
public class UIPurchaseCostume : MonoBehaviour
{
	/// <summary>
	/// Hidden while this panel is enabled and shown again when it is disabled.
	/// </summary>
	[SerializeField]
	private GameObject HideObject;

	[SerializeField]
	private UILabelHelper labelCosutmeName;

	/// <summary>
	/// Normally shows the required-face title, but for FACE costumes SetEthnicityStats reuses it
	/// for the face type name.
	/// </summary>
	[SerializeField]
	private UILabelHelper labelCosutmeDependency;

	[SerializeField]
	private UILabelHelper labelCosutmeDesc;

	[SerializeField]
	private UICostumeOptionGauge dmg;

	[SerializeField]
	private UICostumeOptionGauge speed;

	[SerializeField]
	private UICostumeOptionGauge stamina;

	[SerializeField]
	private GameObject ethnicityInfo;

	/// <summary>
	/// 아이콘
	/// </summary>
	[Header("Icon")]
	[SerializeField]
	private GameObject containerForSingle;

	/// <summary>
	/// Every icon here shows the same previewed item, locked when the player does not own it.
	/// </summary>
	[SerializeField]
	private CostumeListItem[] productItems;

	/// <summary>
	/// All marks are toggled together by whether the previewed item is currently worn.
	/// </summary>
	[SerializeField]
	private GameObject[] equipMarks;

	[SerializeField]
	private GameObject containerForSet;

	[SerializeField]
	private UITable tableSetItem;

	/// <summary>
	/// Slot i shows costumeSet[i]; slots beyond the set's count are hidden.
	/// </summary>
	[SerializeField]
	private CostumeListItem[] setItems;

	/// <summary>
	/// 장착버튼
	/// </summary>
	[Header("Equip")]
	[SerializeField]
	private UITable tableEquipButtons;

	[SerializeField]
	private GameObject containerForEquip;

	[SerializeField]
	private UICustomButton buttonEquipSingle;

	[SerializeField]
	private UICustomButton buttonEquipSet;
	
	[SerializeField]
	private UILabelHelper labelEquipSingle;

	/// <summary>
	/// 구매
	/// </summary>
	[Header("Purchase")]
	[SerializeField]
	private GameObject containerForPurchase;

	[SerializeField]
	private UILabelHelper labelCondition;

	[SerializeField]
	private UIButton buttonPurchase;

	[SerializeField]
	private UIPriceItem priceItem;


	/// <summary>
	/// Set by Init and read by every update method.
	/// </summary>
	private CostumeItemData					item;
	/// <summary>
	/// Stays null when the item has no product row, which hides the purchase block.
	/// </summary>
	private ShopData						productData;
	/// <summary>
	/// All items sharing item.setType; an empty or null list means the item is shown as a single
	/// piece.
	/// </summary>
	private List<CostumeItemData>			costumeSet;

	/// <summary>
	/// Receives the SendMessage calls from the click handlers.
	/// </summary>
	private GameObject target;


	public void OnEnable()
	{
		// 위의 왼쪽에 기존꺼 남아있어서 hide 함
		if (HideObject != null) HideObject.SetActive(false);
	}

	public void OnDisable()
	{
		// 위의 OnEnable처럼 기존 카테고리 유지되서 사라진걸 보여줘야함
		if (HideObject != null) HideObject.SetActive(true);
	}


	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	/// <summary>
	/// Kept as the enabled state of the set button rather than in a field, so it reads false when
	/// that button is not assigned.
	/// </summary>
	private bool isCompleteSet
	{
		get { return buttonEquipSet != null && buttonEquipSet.isEnabled; }
		set { if (buttonEquipSet != null) buttonEquipSet.isEnabled = value; }
	}

	private bool isSet
	{
		// True only when the set lookup returned at least one item.
		get { return costumeSet != null && costumeSet.Count > 0; }
	}

	private bool showSingle
	{
		set { if (containerForSingle != null) containerForSingle.SetActive(value); }
	}

	private bool showSet
	{
		set { if (containerForSet != null) containerForSet.SetActive(value); }
	}

	private bool showEquip
	{
		set { if (containerForEquip != null) containerForEquip.SetActive(value); }
	}

	private bool showPurchase
	{
		set { if (containerForPurchase != null) containerForPurchase.SetActive(value); }
	}


	private void UpdateCostumeDesc()
	{
		// Each string starts empty so its label is cleared when nothing applies to this item.
		string  name = string.Empty;
		string  dependencyName = string.Empty;
		string  condition = string.Empty;

		// Reset here so the previous item's value does not carry over to a new Init.
		exclusiveName = null;
		bool isEquip = MonoSingleton<GameItemManager>.instance.IsEquipCostume(item.itemID);

		if (item != null)
		{
			name = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(item.nameID);

			// Non-null only for head-type items whose required face is not currently worn; the
			// dependency title is then formatted with that face name.
			exclusiveName = GetExclusiveItemName(item);
			if (!string.IsNullOrEmpty(exclusiveName))
				dependencyName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Costum_Dependency_Title", exclusiveName);

			// The unlock condition is shown only when the achievement exists and its table row is
			// found; otherwise the label is cleared.
			if (AchievementManager.Exists(item.achievementID))
			{
				AchievementData vAchievementData = BaseTable<int, AchievementData, AchievementContainer, AchievementTable>.Instance.Get(item.achievementID);
				if (vAchievementData != null)
					condition = Achievement.GetDescText(vAchievementData);
			}
		}


		if (labelCosutmeName != null)
		{
			labelCosutmeName.DoRefresh(name);
		}

		if (labelCosutmeDependency != null)
		{
			if (item.dependencyID != 0)
				labelCosutmeDependency.DoRefresh(dependencyName);
			else
				labelCosutmeDependency.DoRefresh(string.Empty);
		}

		if (labelCondition != null)
		{
			labelCondition.DoRefresh(condition);
		}

		// Runs last because for FACE items SetEthnicityStats overwrites the dependency label set
		// just above.
		UpdateCostumeDescLabel();
	}

	private void UpdateCostumeDescLabel()
	{
		if (item == null)
			return;

		// Face costumes show stat gauges in place of the text description.
		if (item.costumeType == CostumeType.FACE)
		{
			if (labelCosutmeDesc != null)
				labelCosutmeDesc.gameObject.SetActive(false);

			if (ethnicityInfo != null)
			{
				ethnicityInfo.gameObject.SetActive(true);
				SetEthnicityStats();
			}
		}
		else
		{
			string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(item.descID);
			if (labelCosutmeDesc != null)
			{
				labelCosutmeDesc.gameObject.SetActive(true);
				labelCosutmeDesc.DoRefresh(desc);
			}

			if (ethnicityInfo != null)
				ethnicityInfo.gameObject.SetActive(false);
		}
	}

	private void SetEthnicityStats()
	{
		if (labelCosutmeDependency != null)
		{
			// The key is built from the item id; for example, itemID 3 gives "Common_FACE_Type_3".
			string itemNameStr = String.Format("Common_FACE_Type_{0}", item.itemID);
			labelCosutmeDependency.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(itemNameStr));
		}

		List<CostumeOptionElem> optionList = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.GetCostumeOptionElemList(item.optionID);
		// Options of other types are skipped, and a gauge with no matching option is not updated
		// here.
		foreach (CostumeOptionElem option in optionList)
		{
			switch (option.TypeID)
			{
				case CostumeItemOption.DMG:
					if (dmg != null)
					{
						dmg.SetOptionValue(option.ValueParam, UICostumeOptionGauge.CostumeOptionType.DMG);
					}
					break;
				case CostumeItemOption.SPEED:
					if (speed != null)
					{
						speed.SetOptionValue(option.ValueParam, UICostumeOptionGauge.CostumeOptionType.Speed);
					}
					break;

				case CostumeItemOption.STAMINA:
					if (stamina != null)
					{
						stamina.SetOptionValue(option.ValueParam, UICostumeOptionGauge.CostumeOptionType.Stamina);
					}
					break;
			}

		}
	}
	
	private void UpdateCostumeImage()
	{
		if (productItems != null)
		{
			var inven = MonoSingleton<GameItemManager>.instance;
			// Ownership and equip state are read once for the previewed item, then the set or
			// single view is chosen.
			bool isOwn = inven.IsOwnCostume(item.itemID);

			foreach (CostumeListItem each in productItems)
			{
				each.Init(item, null, true);
				each.SetLocked(!isOwn);
			}
		}

		if (equipMarks != null)
		{
			bool isEquip = MonoSingleton<GameItemManager>.instance.IsEquipCostume(item.itemID);

			foreach (GameObject each in equipMarks)
			{
				each.SetActive(isEquip);
			}
		}

		if (isSet)
		{
			UpdateCostumeImageForSet();
		}
		else
		{
			UpdateCostumeImageForSingle();
		}
	}

	private void UpdateCostumeImageForSingle()
	{
		showSingle = true;
		showSet = false;
	}

	private void UpdateCostumeImageForSet()
	{
		showSingle = false;
		showSet = true;

		if (setItems != null)
		{
			GameItemManager inven = MonoSingleton<GameItemManager>.instance;

			// For example, a 3-piece set with 5 slots shows slots 0 to 2 and hides 3 and 4.
			for (int i = 0; i < setItems.Length; i++)
			{
				CostumeListItem each = setItems[i];
				if (each == null)
					continue;

				CostumeItemData eachItem = null;
				if (costumeSet != null && i < costumeSet.Count)
					eachItem = costumeSet[i];

				bool active = eachItem != null;
				each.gameObject.SetActive(active);

				if (!active)
					continue;

				each.Init(eachItem, null, false);

				bool isOwn = inven.IsOwnCostume(eachItem.itemID);
				each.SetLocked(!isOwn);
			}
		}

		// Repositioned after the toggling so the layout reflects the slots just shown or hidden.
		if (tableSetItem != null)
			tableSetItem.Reposition();
	}

	private void UpdateButtons()
	{
		var inven = MonoSingleton<GameItemManager>.instance;

		// Ownership alone decides between the equip block and the purchase block.
		bool isOwn = inven.IsOwnCostume(item.itemID);
		if (isOwn)
		{
			UpdateButtonsForEquip();
		}
		else
		{
			UpdateButtonsForPurchase();
		}
	}

	private void UpdateButtonsForEquip()
	{
		showEquip = true;
		showPurchase = false;

		UpdateButtonEquipSingle();
		UpdateButtonEquipSet();

		// Repositioned because UpdateButtonEquipSet may have shown or hidden the set button.
		if (tableEquipButtons != null)
			tableEquipButtons.Reposition();
	}

	private void UpdateButtonEquipSingle()
	{
		bool isEquip = MonoSingleton<GameItemManager>.instance.IsEquipCostume(item.itemID);

		if (buttonEquipSingle != null)
		{
			// Stays null when equipping is allowed; it becomes a message when the item is already
			// worn or its required face is not worn.
			string disableMsg = null;
			if (isEquip)
			{
				disableMsg = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_EquippedAvatar");
			}
			else if (!string.IsNullOrEmpty(exclusiveName))
			{
				// Rechecked against the face worn now; the button is disabled only when the worn
				// face differs from dependencyID.
				if (item.dependencyID != 0)
				{
					var equipFace = MonoSingleton<GameItemManager>.instance.GetEquipCostume(CostumeType.FACE);
					if (equipFace == null || equipFace.itemID != item.dependencyID)
					{
						disableMsg = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Costum_CanNotApplyDepen_Desc", exclusiveName);
					}
				}
			}

			// A message disables the button with that text; without one the button is enabled.
			if (!string.IsNullOrEmpty(disableMsg))
			{
				buttonEquipSingle.SetDisable(disableMsg);
			}
			else
			{
				buttonEquipSingle.isEnabled = true;
			}
		}

		if (labelEquipSingle != null)
		{
			string installIndi = isEquip ? "Scene_Costum_Button_OfEquipment" : "Scene_Costum_Button_Equipment";
			labelEquipSingle.SetTextWithId(installIndi);
		}
	}

	private void UpdateButtonEquipSet()
	{
		bool isSetEquip = MonoSingleton<GameItemManager>.instance.IsEquipSetCostume(item.setType);

		if (buttonEquipSet != null)
		{
			// The set button is visible only for set items.
			buttonEquipSet.gameObject.SetActive(isSet);
			buttonEquipSet.isEnabled = isCompleteSet;

			// A complete set already worn is disabled as selected, and an incomplete set is
			// disabled as not applicable; a complete set that is not worn keeps the button
			// enabled.
			if (isSet && isCompleteSet && isSetEquip)
				buttonEquipSet.SetDisable(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Costum_Button_Equipment_SetSelected"));
			else if (isSet && !isCompleteSet)
				buttonEquipSet.SetDisable(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Costum_CanNotApplySet_Title"));
		}
	}

	private void UpdateButtonsForPurchase()
	{
		// Without a product both blocks end up hidden, so an unowned item with no shop row shows
		// no buttons.
		bool isExist = (productData != null);

		showEquip    = false;
		showPurchase = isExist;


		if (isExist)
		{
			if ( buttonPurchase != null )
				buttonPurchase.isEnabled = true;

			if (priceItem != null)
			{
				// Prices paid in the gift receipt item use the fixed "GiftReceit" price type
				// instead of productData.priceType.
				if (productData.priceItemId == BaseTable<int,ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>.Instance.GetGiftReceitItemID())
				{
					priceItem.SetPrice("GiftReceit", productData.priceAmount);
				}
				else
				{
					priceItem.SetPrice(productData.priceType, productData.priceAmount);
				}
			}
		}
	}

	private void UpdateAnimation()
	{
		AnimationHelper player = GameManager.player.GetComponent<AnimationHelper>();
		if (player == null)
			return;

		string animName = string.Empty;
		// Head types share one clip; FACE and any other type return without playing.
		switch (item.costumeType)
		{
			case CostumeType.HAIR:
			case CostumeType.HAT:
			case CostumeType.ACCESSORY:
				animName = "idle_CosPreview_Head";
				break;
			case CostumeType.TOP:
				animName = "idle_CosPreview_Top";
				break;
			case CostumeType.BOTTOM:
				animName = "idle_CosPreview_Bottom";
				break;
			case CostumeType.SHOES:
				animName = "idle_CosPreview_Shoes";
				break;
			case CostumeType.BELT:
				animName = "idle_CosPreview_Belt";
				break;
			default:
				return;
		}


		// The handler is added before Play so it is in place when the clip ends; OnPreviewAnimEnd
		// removes it.
		player.onFinished += OnPreviewAnimEnd;
		player.Play(animName);
	}

	void OnPreviewAnimEnd(string animName)
	{
		// After any preview clip the character returns to the shop idle.
		string nextAnim = "Shop_Idle";
		GameManager.player.Idle(nextAnim);

		AnimationHelper player = GameManager.player.GetComponent<AnimationHelper>();
		if (player == null)
			return;

		// Unsubscribed so each preview triggers the return to idle once.
		player.onFinished -= OnPreviewAnimEnd;
	}


	/// <summary>
	/// Head-type costumes that may require a specific face, named by their dependencyID.
	/// </summary>
	static HashSet<CostumeType> depenencyTypes = new HashSet<CostumeType>()
	{
		CostumeType.ACCESSORY,
		CostumeType.HAT,
		CostumeType.HAIR
	};

	/// <summary>Get equip exclusiveItem, but not exist returns null</summary>
	string GetExclusiveItemName(CostumeItemData item)
	{
		// Returns null when the item is not a head type, when the required face is already worn,
		// or when the face row is missing.
		bool isdepency = depenencyTypes.Contains(item.costumeType);
		if (isdepency)
		{
			CostumeItemData selectedItem = MonoSingleton<GameItemManager>.instance.GetEquipCostume(CostumeType.FACE);
			if (selectedItem == null || selectedItem.itemID != item.dependencyID)
			{
				CostumeItemData faceItem = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.Get(item.dependencyID);
				if (faceItem != null)
				{
					return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(faceItem.nameID);
				}
			}
		}

		return null;
	}

	string exclusiveName;
	public void Init(GameObject target, CostumeItemData item)
	{
		this.target = target;

		this.item = item;
		// Init reads item.setType at once, so it needs a non-null item.
		costumeSet = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.findAllSetItem(item.setType);
		if (isSet)
		{
			// The complete-set flag is computed only for set items; for single items the set
			// button's enabled state is left unchanged here.
			isCompleteSet = MonoSingleton<GameItemManager>.instance.IsCompleteSetCostume(costumeSet);
		}

		productData = null;
		CostumeProductData costumeProductData = BaseTable<int, CostumeProductData, CostumeProductContainer, CostumeProductTable>.Instance.Get(item.itemID);
		if (costumeProductData != null)
		{
			productData = BaseTable<int, ShopData, ShopContainer, ShopTable>.Instance.Get(costumeProductData.productId);
		}

		UpdateCostumeDesc();
		UpdateCostumeImage();
		UpdateButtons();
		UpdateAnimation();
	}

	public void OnCancel()
	{
		Show(false);
	}

	public void OnClickEquipSet()
	{
		// Passes the whole costumeSet list so the receiver can equip every piece.
		target.SendMessage("DoSetItemEquip", costumeSet);
	}

	public void OnClickEquipSingle()
	{
		target.SendMessage("DoEquip");
	}
    
	public void OnClickPurchase()
	{
		target.SendMessage("TryPurchase");
	}


	public void OnSetIconPress()
	{
		if ( UIEventTrigger.current != null)
		{
			GameObject go = UIEventTrigger.current.gameObject;
			// Set icons are named with the slot index after the first underscore; for example,
			// "x_2" gives index 2 and shows the tooltip for costumeSet[2].
			string[] names = go.name.Split('_');

			int index;
			if ( names.Length > 1 && int.TryParse(names[1], out index) )
			{
				CostumeItemData item = costumeSet[index];
				UICostumeItemTooltip.OnTooltipStart(go, item);
			}
		}
	}

	public void OnSetIconRelease()
	{
		// Ends the tooltip opened by OnSetIconPress.
		UICostumeItemTooltip.OnTooltipEnd();
	}
}
