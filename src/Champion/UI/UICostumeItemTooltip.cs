using Marlboro.GameItem;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The tooltip shown while a costume of a set is pressed: the costume's card. One tooltip is
	/// made from its prefab and moved over the icon pressed, above the panel it is in.
	/// </summary>
	public class UICostumeItemTooltip : MonoBehaviour
	{
		private static readonly string PrefabPath = "Prefabs/UI/UIItems/UICostumeItemToolTip";

		private static UICostumeItemTooltip instance;

		[SerializeField]
		private UICostumeItem costumeItem;

		public static void OnTooltipStart(GameObject target, CostumeItemData item)
		{
			if (target == null || item == null)
			{
				return;
			}
			if (instance == null)
			{
				instance = GameObjectUtils.AttatchObject<UICostumeItemTooltip>(target.transform, ResourceManager.LoadPrefab(PrefabPath));
				if (instance == null)
				{
					return;
				}
			}
			instance.transform.parent = target.transform;
			instance.transform.localPosition = Vector3.zero;
			UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(target);
			UIPanel panel = instance.GetComponent<UIPanel>();
			if (parentPanel != null && panel != null)
			{
				panel.depth = parentPanel.depth + 10;
			}
			if (instance.costumeItem != null)
			{
				instance.costumeItem.Set(item);
			}
			instance.gameObject.SetActive(true);
		}

		public static void OnTooltipEnd()
		{
			if (instance != null)
			{
				instance.gameObject.SetActive(false);
			}
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}
	}
}
