/*
 * Shows one gear set: its name, description and season labels, one gear slot per spawn target, a
 * representative set option, and whether any set item is on sale. OnCreate clears the per-set
 * state and then runs InitSet, InitGears, InitOption and UpdatePurchsable in that order. The order
 * matters because InitGears sets targetGear, and InitOption reads the rarity and maxLevel derived
 * from it. The slot objects are spawned once per instance and then reused on later opens. OK jumps
 * to the shop category found for the set, and Preview opens the MegaPunchPreview mode using the
 * option's effect id.
 */
using UnityEngine;
using System.Linq;
using Marlboro.Xml;
using Marlboro.GearSet;
using Marlboro.GameItem;
using Marlboro.Shop;
using Marlboro.StringTable;

namespace Champion.UI.Gear
{
	/// <summary>
	/// 메가펀치 상세정보 (Preview와 연결되는 부분)
	/// </summary>
	public class UIGearSetDetailPopup : UIPopupActivity
	{
		[SerializeField]
		private UILabelHelper labelSetName;
		[SerializeField]
		private UILabelHelper labelSetDesc;
		[SerializeField]
		private UILabelHelper labelSeason;

		[SerializeField]
		private GameObject gearSpawnPrefab;
		[SerializeField]
		private Transform[] gearSpawnTargets;
		private UIGearItem[] gearItems;

		[SerializeField]
		private UIGearOption setOption;

		[SerializeField]
		private UIToggle togglePurchsable;

		private GearSetData data;
		//레어도, 레벨 정보, 슬롯 아이콘 등에 사용될 기어세트 아이템
		private GearItemData targetGear;
		//기어세트 옵션 표시할 때 사용될 옵션
		private GearOption optionRepresent;

		/// <summary>
		/// 구매 유도를 위한 것. 셋트의 아이템 중 하나라도 샵에 있으면 팔수 있다.
		/// </summary>
		private ShopCategory? shop;

		/// <summary>
		/// Falls back to 6 when no set item was found, so option lookup still gets a rarity.
		/// </summary>
		private int rarity
		{
			get { return targetGear != null ? targetGear.rarity : 6; }
		}

		/// <summary>
		/// Falls back to 1 when no set item was found.
		/// </summary>
		private int maxLevel
		{
			get { return targetGear != null ? targetGear.GetMaxLevel() : 1; }
		}

		/// <summary>
		/// Returns null for a set id the table does not know, so callers must handle a null intent
		/// rather than open an empty popup.
		/// </summary>
		public static Intent CreateContext(int setId)
		{
			if (GearSetTable.Instance.Exists(setId) == false)
			{
				return null;
			}

			Intent it = new Intent();
			it.AddIntentData("SET_ID", setId);

			return it;
		}

		public override void OnCreate(Intent context)
		{
			// These are cleared on every create because the popup instance can be reopened for
			// another set; gearItems is deliberately kept.
			data = null;
			targetGear = null;
			optionRepresent = null;

			if (context != null)
			{
				if (context.Contains("SET_ID"))
				{
					int setID = context.GetValue<int>("SET_ID");
					data = GearSetTable.Instance.Get(setID);
				}
			}

			InitSet();
			InitGears();
			InitOption();
			UpdatePurchsable();
		}

		private void InitSet()
		{
			if (data == null)
			{
				return;
			}

			if (labelSetName != null)
			{
				string text = StringTable.Instance.GetItem(data.NameId);
				labelSetName.DoRefresh(text);
			}

			if (labelSetDesc != null)
			{
				string text = StringTable.Instance.GetItem(data.DescId);
				labelSetDesc.DoRefresh(text);
			}

			if (labelSeason != null)
			{
				string text = StringTable.Instance.GetItem(data.SeasonDescId);
				labelSeason.DoRefresh(text);
			}
		}

		private void InitGears()
		{
			int amount = gearSpawnTargets != null ? gearSpawnTargets.Length : 0;
			// Slots and their press listeners are created only the first time, so reopening does
			// not spawn duplicates or add the handler twice.
			if (gearItems == null)
			{
				gearItems = new UIGearItem[amount];

				for (int i = 0; i < amount; i++)
				{
					Transform t = gearSpawnTargets[i];
					gearItems[i] = GameObjectUtils.AttatchObject<UIGearItem>(t, gearSpawnPrefab);
					UIEventListener.Get(gearItems[i].gameObject).onPress += OnPressItem;
				}
			}

			if (data == null)
			{
				return;
			}

			for (int i = 0; i < amount; i++)
			{
				// Slot i shows the set item for category i+1. For example, the first spawn target
				// shows category 1 and the second shows category 2.
				TargetCategory category = (TargetCategory)(1 + i);
				int itemId = data.GetTargetItem(category);

				GearItemData item = GearItemTable.Instance.Get(itemId);
				gearItems[i].Set(item);

				// The first slot's item becomes targetGear, and it supplies the rarity and max
				// level that InitOption uses.
				if (targetGear == null)
				{
					targetGear = item;
				}
			}
		}

		private void OnPressItem(GameObject go, bool state)
		{
			if (go == null)
			{
				return;
			}

			// A press shows the tooltip under the slot's parent, which is the spawn target; a
			// release hides it.
			if (state)
			{
				UIGearItem item = go.GetComponent<UIGearItem>();
				GearItemData data = item.ItemData;
				UIGearTooltip.Show(go.transform.parent, data);
			}
			else
			{
				UIGearTooltip.Hide();
			}
		}

		/// <summary>
		/// 옵션은 어떤 부위의 옵션을 가져와도 다 같은 옵션
		/// </summary>
		private void InitOption()
		{
			if (setOption == null || data == null)
			{
				return;
			}

			int[] optionIds = data.GetOptions(rarity );
			if (optionIds != null)
			{
				// Only the first id that resolves to an existing option is kept. If none resolve,
				// optionRepresent stays null and that null is still passed to setOption.
				foreach (int optionId in optionIds)
				{
					GearOption option = GearOptionTable.Instance.Get(optionId);
					if (option != null)
					{
						optionRepresent = option;
						break;
					}
				}
			}

			setOption.Set(optionRepresent, maxLevel);
		}

		public override void OnClose()
		{
		}

		public override void OnOK()
		{
			base.OnOK();
			// shop is set by UpdatePurchsable only when some set item is on sale.
			if (shop != null)
			{
				Intent it = new Intent();
				it.AddIntentData("ShopCategory", shop.Value);
				GameManager.instance.Goto("ShopShortcut", it);
			}
		}

		public void OnClickPreview()
		{
			// The popup closes first, even when no preview follows.
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
			// optionRepresent is only set when data exists, so data.PartsName is reachable here.
			if (optionRepresent != null && optionRepresent.paramInt != null)
			{
				int effectId = optionRepresent.paramInt.Value;
				Intent it = Champion.Game.Mode.MegaPunchPreviewMode.CreateContext(effectId, data.PartsName);
				GameManager.instance.Goto("MegaPunchPreview", it);
			}
		}

		private void UpdatePurchsable()
		{
			shop = null;
			ShopCategory category = 0;
			int[] items = data != null ? data.GetTargetItems() : null;
			if (items != null)
			{
				foreach (int itemId in items)
				{
					// The first item reported on sale decides the shop category.
					if (ShopService.IsSale(itemId, out category))
					{
						shop = category;
						break;
					}
				}
			}

			if (togglePurchsable != null)
			{
				togglePurchsable.value = shop != null;
			}
		}
	}
}
