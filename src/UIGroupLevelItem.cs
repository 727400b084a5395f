using System;
using UnityEngine;

/// <summary>
/// A difficulty of the arcade mission selector: its level number, a clear mark once the player
/// has cleared it, and a tap that chooses it (onSelectItem).
/// </summary>
public class UIGroupLevelItem : MonoBehaviour
{
	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private GameObject clearMark;

	public Action<UIGroupLevelItem> onSelectItem;

	public int Level { get; private set; }

	public void init(int level)
	{
		Level = level;
		if (levelLabel != null)
		{
			levelLabel.text = level.ToString();
		}
		if (clearMark != null)
		{
			clearMark.SetActive(MonoSingleton<PCDataManager>.instance.IsDifficultyClear(level));
		}
	}

	void OnClick()
	{
		if (onSelectItem != null)
		{
			onSelectItem(this);
		}
	}
}
