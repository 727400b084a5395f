/*
 * Tooltip for an equipment set; one shared instance is loaded on the first Show, placed under the
 * target and drawn above the target's panel. It shows the set name, the description for the
 * selected piece's slot, the progress, the set bonus stat, and one row per slot. Each slot row
 * shows the best owned piece or, when none is owned, the first listed item as a piece still to
 * collect. The GearSetData overload shows the set as inactive with the bonus at level 1, while the
 * GearSetItem overload marks it active and uses its current or maximum level.
 */
using System.Collections.Generic;
using UnityEngine;

using Evdebex;
using Marlboro.GearSet;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;

namespace Champion.UI.Gear
{
	public class UIGearSetTooltip : MonoBehaviour
	{
		/// <summary>
		/// Shared by all callers; OnDestroy clears it so that the next Show loads the prefab again.
		/// </summary>
		private static UIGearSetTooltip instance;

		private static UIPanel mPanel;

		private static UIPanel mParentPanel;

		[SerializeField]
		private UILabelHelper labelSetName;

		[SerializeField]
		private UILabelHelper labelGearDesc;

		[SerializeField]
		private UIGearOption setOption;

		[SerializeField]
		private UIToggle toggleGearSetActive;

		[SerializeField]
		private UIProgressBar progressGearSet;

		[SerializeField]
		private UIToggle toggleMaxLevel;

		[SerializeField]
		private UIWidgetStyleController styleMaxLevel;

		[SerializeField]
		private ListItemHelper listGearItems;

		/// <summary>
		/// Write-only: it drives the toggle and keeps no state of its own.
		/// </summary>
		private bool gearSetActive { set {
			if (toggleGearSetActive != null)
			{ toggleGearSetActive.value = value; }
		} }

		private bool showMaxLevel;

		private bool ShowMaxLevel
		{
			get { return showMaxLevel; }
			set
			{
				showMaxLevel = value;
				if (toggleMaxLevel != null)
				{
					toggleMaxLevel.value = value;
				}
				if (styleMaxLevel != null)
				{
					// Style 1 is selected for the max-level view, and style 0 otherwise.
					int index = value ? 1 : 0;
					styleMaxLevel.Select(index);
				}
			}
		}

		/// <summary>
		/// Slot-to-item maps rebuilt by SetTargetGears. A slot goes in targetOwns when a piece is
		/// owned and in targetCollections otherwise, so it never appears in both.
		/// </summary>
		private Dictionary<TargetCategory, GearItem> targetOwns = new Dictionary<TargetCategory, GearItem>();
		private Dictionary<TargetCategory, GearItemData> targetCollections = new Dictionary<TargetCategory, GearItemData>();

		public static void Show(Transform target, GearItem selected, GearSetData gearSet)
		{
			Show(target);
			if (instance == null)
			{
				return;
			}

			instance.Set(selected, gearSet);
		}

		public static void Show(Transform target, GearItem selected, GearSetItem gearSet, bool showMaxLevel)
		{
			Show(target);
			if (instance == null)
			{
				return;
			}

			instance.Set(selected, gearSet, showMaxLevel);
		}

		/// <summary>
		/// Reused on every call: only the first call loads the prefab, and later calls just move
		/// the instance under the new target.
		/// </summary>
		private static void Show(Transform target)
		{
			if (instance == null)
			{
				instance = GameObjectUtils.AttatchObject<UIGearSetTooltip>(target, Resources.Load("prefabs/ui/item/gearsettooltip") as GameObject);
				mPanel = instance.GetComponent<UIPanel>();
				if (instance == null)
				{
					return;
				}
			}

			mParentPanel = NGUITools.FindInParents<UIPanel>(target);
			if (mParentPanel != null)
            {
				instance.transform.SetParent(target, false);
				// A depth ten above the parent panel keeps the tooltip drawn over the widget that
				// opened it.
				mPanel.depth = mParentPanel.depth + 10;
            }

			instance.gameObject.SetActive(true);
		}

		public static void Hide()
		{
			if (instance != null)
			{
				instance.gameObject.SetActive(false);
			}
		}

		void OnDestroy()
		{
			instance = null;
		}

		private void SetInfo(GearItem selected, GearSetData data)
		{
			if (labelSetName != null)
			{
				string text = null;
				if (data != null)
				{
					text = StringTable.Instance.GetItem(data.NameId);
				}
				labelSetName.DoRefresh(text);
			}

			if (labelGearDesc != null)
			{
				// The description depends on which slot the selected item fills in this set.
				TargetCategory category = data.GetTargetCategory(selected.id);
				string targetDesc = data.GetTargetDesc(category);
				string text = StringTable.Instance.GetItem(targetDesc);
				labelGearDesc.DoRefresh(text);
			}
		}

		private void SetTargetGears(GearSetData data)
		{
			this.targetCollections.Clear();
			this.targetOwns.Clear();

			TargetCategory[] enumTargets = EnumUtil<TargetCategory>.Instance.EnumValues;
			// The list gets one row fewer than there are TargetCategory values, and
			// InitTargetGearItem maps row i to HAT + i.
			int count = enumTargets.Length - 1;

			if (data != null)
			{
				List<GearItem> equipedGears = GameItemManager.instance.GetEquipGears();
				if(equipedGears != null)
                {
					// Equipped pieces are recorded first, so an inventory piece never replaces
					// them; if two equipped pieces map to the same slot, the later one stays.
					foreach (GearItem gear in equipedGears)
					{
						TargetCategory category = data.GetTargetCategory(gear.id);
						if (category == TargetCategory.NONE)
						{
							continue;
						}

						targetOwns[category] = gear;
					}
				}

				foreach (TargetCategory target in enumTargets)
				{
					if ((target == TargetCategory.NONE) || targetOwns.ContainsKey(target))
					{
						continue;
					}

					int[] itemIds = data.GetTargetItems(target);
					if (itemIds == null || itemIds.Length == 0)
					{
						continue;
					}

					GearItem bestItem = null;

					foreach (int id in itemIds)
					{
						List<GameItem> list = MaldivesInventory.FindAll(id);
						if (list == null)
						{
							continue;
						}

						foreach (GameItem item in list)
						{
							GearItem gear = item as GearItem;
							if (gear == null)
							{
								continue;
							}
							// Across every listed ID, the gear that compares greatest by CompareTo
							// is kept.
							if (bestItem == null || bestItem.CompareTo(gear) < 0)
							{ // 가장 좋은 아이템으로 표시
								bestItem = gear;
							}
						}
					}

					if (bestItem != null)
					{
						targetOwns[target] = bestItem;
					}
					else
                    {
						// When no copy is owned, the table data of the first listed ID is shown as
						// the piece to collect.
						GearItemData data2 = GameItemTable.Instance.GetItemData(itemIds[0]) as GearItemData;
						if (data2 != null)
						{
							targetCollections[target] = data2;
						}
					}
				}
			}


			if (listGearItems != null)
			{
				listGearItems.onInit = InitTargetGearItem;
				listGearItems.SetCount(count);
			}
		}

		private void Set(GearItem selected, GearSetData gearSet)
		{
			if (gearSet == null)
			{
				return;
			}

			SetInfo(selected, gearSet);

			gearSetActive = false;
			ShowMaxLevel = false;
			if (progressGearSet != null)
			{
				float progress = gearSet.GetProgress(GameItemManager.instance.GetEquipGears());
				// The progress is inverted for the bar: a GetProgress of 0.25 gives a bar value of
				// 0.75, clamped into the range 0 to 1.
				progressGearSet.value = Mathf.Clamp01(1.0f - progress);
			}

			GearOption availableOption = null;
			// Takes the first level-1 ID that resolves in the option table; if none does, the
			// option row gets null and hides.
			int[] options = gearSet.GetOptions(1);
			if (options != null)
			{
				foreach (int id in options)
				{
					GearOption opt = GearOptionTable.Instance.Get(id);
					if (opt != null)
					{
						availableOption = opt;
						break;
					}
				}
			}

			int level = 1;

			SetOption(availableOption, level);

			SetTargetGears(gearSet);
		}

		private void Set(GearItem selected, GearSetItem gearSet, bool showMaxLevel)
		{
			SetInfo(selected, gearSet.SetData);

			gearSetActive = true;
			ShowMaxLevel = showMaxLevel;

			GearOption option = null;
			List<GearOption> options = gearSet.Options;
			if ((options != null) && (options.Count > 0))
			{
				option = options[0];
			}

			TargetCategory[] enumTargets = EnumUtil<TargetCategory>.Instance.EnumValues;
			foreach (TargetCategory target in enumTargets)
			{
				GearItem targetGear = gearSet.GetTargetItem(target);
			}

			// Uses the maximum level when the caller asked for it, and the set's current level
			// otherwise.
			int level = (this.ShowMaxLevel) ? gearSet.MaxLevel : gearSet.Level;

			SetOption(option, level);

			SetTargetGears(gearSet.SetData);
		}

		private void SetOption(GearOption option, int level)
		{
			if (setOption != null)
			{
				setOption.Set(option, level);
			}
		}

		private void InitTargetGearItem(GameObject go, int index)
		{
			UIGearItemSetProgress setProgress = go.GetComponent<UIGearItemSetProgress>();
			if (setProgress == null)
			{
				return;
			}

			// With this mapping, row 2 shows category HAT + 2. Owned pieces take precedence, and a
			// slot with neither an owned piece nor collection data leaves the row as it was
			// initialised.
			TargetCategory target = (TargetCategory)(TargetCategory.HAT + index);

			GearItem own = GetTargetOwn(target);
			if(own != null)
            {
				setProgress.Set(own);
				return;
			}

			GearItemData data = GetTargetCollect(target);
			if(data != null)
            {
				setProgress.Set(data);
				return;
            }
		}

		private GearItem GetTargetOwn(TargetCategory target)
		{
			GearItem item = null;
			if(targetOwns != null)
            {
				targetOwns.TryGetValue(target, out item);
            }
			return item;
		}

		private GearItemData GetTargetCollect(TargetCategory target)
        {
			GearItemData data = null;
			if(targetCollections != null)
            {
				targetCollections.TryGetValue(target, out data);
            }
			return data;
		}
	}
}
