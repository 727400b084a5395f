using System;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// The tooltip shown while a game event's slot is pressed: the event's description and the time
/// left. One tooltip is made from its prefab and moved over the slot pressed.
/// </summary>
public class UIEventToolTip : MonoBehaviour
{
	private static readonly string PrefabPath = "Prefabs/UI/UIItems/UIEventToolTip";

	private static UIEventToolTip instance;

	[SerializeField]
	private UILabel descLabel;

	[SerializeField]
	private UILabel remainLabel;

	public static void OnTooltipStart(GameObject target, string descStringId, TimeSpan remainTime)
	{
		if (target == null)
		{
			return;
		}
		if (instance == null)
		{
			instance = GameObjectUtils.AttatchObject<UIEventToolTip>(target.transform, ResourceManager.LoadPrefab(PrefabPath));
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
		if (instance.descLabel != null)
		{
			instance.descLabel.text = StringTable.Instance.IsExist(descStringId) ? StringTable.Instance.GetItem(descStringId) : descStringId;
		}
		if (instance.remainLabel != null)
		{
			instance.remainLabel.text = remainTime.GetCommonRemainTimeString();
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
