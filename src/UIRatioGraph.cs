using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bar split into parts by ratio (the jab/hook/uppercut share of a boxer's attack or defence):
/// AddRatioItem adds a part (a copy of the part template in its colour, with its name and
/// percentage), AnimationStart grows the parts to their widths one after the other, and
/// AllRemoveRatioItem empties the bar.
/// </summary>
public class UIRatioGraph : MonoBehaviour
{
	private class Item
	{
		public string key;
		public float ratio;
		public UIWidget widget;
	}

	/// <summary>
	/// The part copied for each item: a widget (its width is the part's) with a UILabel child.
	/// </summary>
	[SerializeField]
	private UIWidget partTemplate;

	/// <summary>
	/// The width of the whole bar (100%).
	/// </summary>
	[SerializeField]
	private int totalWidth = 400;

	[SerializeField]
	private float duration = 0.5f;

	private readonly List<Item> items = new List<Item>();

	private float elapsed = -1f;

	public void AddRatioItem(string key, string label, float ratio, Color color)
	{
		if (partTemplate == null)
		{
			return;
		}
		partTemplate.gameObject.SetActive(false);
		GameObject obj = NGUITools.AddChild(partTemplate.transform.parent.gameObject, partTemplate.gameObject);
		obj.name = key;
		obj.SetActive(true);
		UIWidget widget = obj.GetComponent<UIWidget>();
		widget.color = color;
		UILabel text = obj.GetComponentInChildren<UILabel>();
		if (text != null)
		{
			text.text = string.Format("{0} {1}%", label, Mathf.RoundToInt(ratio));
		}
		items.Add(new Item { key = key, ratio = Mathf.Max(0f, ratio), widget = widget });
		Layout(1f);
	}

	public void AllRemoveRatioItem()
	{
		foreach (Item item in items)
		{
			if (item.widget != null)
			{
				NGUITools.Destroy(item.widget.gameObject);
			}
		}
		items.Clear();
		elapsed = -1f;
	}

	public void AnimationStart()
	{
		elapsed = 0f;
		Layout(0f);
	}

	void Update()
	{
		if (elapsed < 0f)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Layout(t);
		if (t >= 1f)
		{
			elapsed = -1f;
		}
	}

	// Lays the parts side by side; t is how far the growth has gone (the parts grow in turn).
	private void Layout(float t)
	{
		float sum = 0f;
		foreach (Item item in items)
		{
			sum += item.ratio;
		}
		if (sum <= 0f)
		{
			return;
		}
		float grown = t * sum;
		float x = partTemplate != null ? partTemplate.transform.localPosition.x : 0f;
		float done = 0f;
		foreach (Item item in items)
		{
			float share = Mathf.Clamp(grown - done, 0f, item.ratio);
			done += item.ratio;
			int width = Mathf.RoundToInt(totalWidth * share / sum);
			item.widget.width = Mathf.Max(2, width);
			item.widget.gameObject.SetActive(width > 0);
			Vector3 pos = item.widget.transform.localPosition;
			pos.x = x;
			item.widget.transform.localPosition = pos;
			x += width;
		}
	}
}
