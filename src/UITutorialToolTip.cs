using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// A tutorial's speech bubble over a widget: OnCreate makes one from its prefab under the UI root
/// with the text of the string id, drawn at the depth given, fixed to a width or sized to its text.
/// The tutorial places it on its target and destroys it when done.
/// </summary>
public class UITutorialToolTip : MonoBehaviour
{
	private static readonly string PrefabName = "TutorialToolTip";

	[SerializeField]
	private UILabel label;

	[SerializeField]
	private UIWidget background;

	[SerializeField]
	private int padding = 20;

	public static UITutorialToolTip OnCreate(string stringID, bool isFixedWidth, int depth, int fixedSize)
	{
		Transform parent = UIRoot.list.Count > 0 ? UIRoot.list[0].transform : null;
		string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, PrefabName);
		UITutorialToolTip tip = GameObjectUtils.AttatchObject<UITutorialToolTip>(parent, path);
		if (tip == null)
		{
			tip = new GameObject(PrefabName).AddComponent<UITutorialToolTip>();
			if (parent != null)
			{
				tip.transform.SetParent(parent, false);
			}
		}
		tip.Set(StringTable.Instance.GetItem(stringID), isFixedWidth, depth, fixedSize);
		return tip;
	}

	private void Set(string text, bool isFixedWidth, int depth, int fixedSize)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = depth;
		}
		if (label == null)
		{
			return;
		}
		label.text = text;
		if (isFixedWidth && fixedSize > 0)
		{
			label.width = fixedSize;
		}
		if (background != null)
		{
			Vector2 size = label.localSize;
			background.width = Mathf.RoundToInt(size.x) + padding * 2;
			background.height = Mathf.RoundToInt(size.y) + padding * 2;
		}
	}
}
