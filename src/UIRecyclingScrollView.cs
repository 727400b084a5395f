using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll view over a long list that keeps only as many row objects as the clipped area shows
/// (plus one line each side): Initialization gives it the number of entries and a callback that
/// fills a row for an entry index; as the content scrolls, rows that leave the area are moved to
/// the other end and filled again with the entries coming in. The rows are copies of itemPrefab
/// laid out on a grid of cellWidth x cellHeight, itemsPerLine across the scrolling direction; the
/// content's bounds are those of the whole list, so dragging, springing back and resetting work
/// over every entry.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIRecyclingScrollView : UIScrollView
{
	public delegate void OnChangeIndexCallback(UIRecyclingListItem item, int index);

	/// <summary>
	/// The row shown for each entry: a child of the view (hidden and used as the template, its
	/// position the first row's) or a prefab.
	/// </summary>
	public GameObject itemPrefab;

	public float cellWidth = 200f;

	public float cellHeight = 100f;

	/// <summary>
	/// Entries side by side across the scrolling direction (columns of a vertical list).
	/// </summary>
	public int itemsPerLine = 1;

	/// <summary>
	/// Rows shown after the entries, filled through the callback with their index past the count (an
	/// inventory's expansion row).
	/// </summary>
	public int extraRows = 0;

	private readonly List<UIRecyclingListItem> items = new List<UIRecyclingListItem>();

	private OnChangeIndexCallback onChangeIndex;

	private int dataCount;

	private bool hasStart;

	private Vector3 startPosition;

	private Vector3 lastPosition;

	private Vector2 lastClipOffset;

	/// <summary>
	/// The rows in use (each with the entry index it shows, -1 when it shows none).
	/// </summary>
	public List<UIRecyclingListItem> Items
	{
		get { return items; }
	}

	public int Count
	{
		get { return dataCount; }
	}

	/// <summary>
	/// True while the content still moves by itself (momentum after a drag, or a spring).
	/// </summary>
	public bool isMomentum
	{
		get
		{
			if (mMomentum.sqrMagnitude > 0.0001f)
			{
				return true;
			}
			SpringPanel sp = GetComponent<SpringPanel>();
			return sp != null && sp.enabled;
		}
	}

	/// <summary>
	/// True when the list is longer than the clipped area, so that it has to scroll.
	/// </summary>
	public bool IsNecessaryScrolling
	{
		get { return vertical ? shouldMoveVertically : shouldMoveHorizontally; }
	}

	private bool vertical
	{
		get { return movement != Movement.Horizontal; }
	}

	private int lines
	{
		get
		{
			int perLine = Mathf.Max(1, itemsPerLine);
			return (dataCount + perLine - 1) / perLine;
		}
	}

	#region Entries

	/// <summary>
	/// Shows a list of count entries: the rows are made or hidden as the clipped area needs and each
	/// visible one is filled through callback. The scroll position is kept (within the new list).
	/// </summary>
	public void Initialization(int count, OnChangeIndexCallback callback)
	{
		dataCount = Mathf.Max(0, count) + Mathf.Max(0, extraRows);
		onChangeIndex = callback;
		FindStart();
		MakeRows();
		foreach (UIRecyclingListItem item in items)
		{
			item.index = -1;
		}
		UpdateRows();
		if (restrictWithinPanel)
		{
			RestrictWithinBounds(true);
		}
	}

	/// <summary>
	/// Removes every row: the list shows nothing until the next Initialization.
	/// </summary>
	public void RemoveAll()
	{
		foreach (UIRecyclingListItem item in items)
		{
			if (item.target != null)
			{
				NGUITools.Destroy(item.target);
			}
		}
		items.Clear();
		dataCount = 0;
		onChangeIndex = null;
	}

	private void FindStart()
	{
		if (hasStart)
		{
			return;
		}
		hasStart = true;

		if (itemPrefab != null && itemPrefab.transform.parent == transform)
		{
			startPosition = itemPrefab.transform.localPosition;
			itemPrefab.SetActive(false);
			return;
		}

		UIPanel p = panel;
		Vector4 clip = p != null ? p.baseClipRegion : Vector4.zero;
		int perLine = Mathf.Max(1, itemsPerLine);
		if (vertical)
		{
			startPosition = new Vector3(clip.x - (perLine - 1) * cellWidth * 0.5f, clip.y + clip.w * 0.5f - cellHeight * 0.5f, 0f);
		}
		else
		{
			startPosition = new Vector3(clip.x - clip.z * 0.5f + cellWidth * 0.5f, clip.y + (perLine - 1) * cellHeight * 0.5f, 0f);
		}
	}

	// As many rows as the clipped area shows, one more line each side, never more than the entries.
	private void MakeRows()
	{
		if (itemPrefab == null)
		{
			return;
		}
		UIPanel p = panel;
		float viewSize = p != null ? (vertical ? p.finalClipRegion.w : p.finalClipRegion.z) : 0f;
		float cell = vertical ? cellHeight : cellWidth;
		int visibleLines = cell > 0f ? Mathf.CeilToInt(viewSize / cell) + 2 : lines;
		int needed = Mathf.Min(dataCount, visibleLines * Mathf.Max(1, itemsPerLine));

		while (items.Count < needed)
		{
			GameObject row = NGUITools.AddChild(gameObject, itemPrefab);
			row.SetActive(true);
			UIRecyclingListItem item = new UIRecyclingListItem();
			item.target = row;
			items.Add(item);
		}
	}

	private Vector3 PositionOf(int index)
	{
		int perLine = Mathf.Max(1, itemsPerLine);
		int line = index / perLine;
		int column = index % perLine;
		if (vertical)
		{
			return startPosition + new Vector3(column * cellWidth, -line * cellHeight, 0f);
		}
		return startPosition + new Vector3(line * cellWidth, -column * cellHeight, 0f);
	}

	// The first line the clipped area shows.
	private int FirstVisibleLine()
	{
		UIPanel p = panel;
		if (p == null)
		{
			return 0;
		}
		Vector4 clip = p.finalClipRegion;
		float line;
		if (vertical)
		{
			float viewTop = clip.y + clip.w * 0.5f;
			float contentTop = startPosition.y + cellHeight * 0.5f;
			line = cellHeight > 0f ? (contentTop - viewTop) / cellHeight : 0f;
		}
		else
		{
			float viewLeft = clip.x - clip.z * 0.5f;
			float contentLeft = startPosition.x - cellWidth * 0.5f;
			line = cellWidth > 0f ? (viewLeft - contentLeft) / cellWidth : 0f;
		}
		return Mathf.Max(0, Mathf.FloorToInt(line) - 1);
	}

	// Gives each row the entry it shows now; a row whose entry changed is moved and filled again.
	private void UpdateRows()
	{
		int perLine = Mathf.Max(1, itemsPerLine);
		int first = FirstVisibleLine();
		int maxFirst = Mathf.Max(0, lines - items.Count / perLine);
		first = Mathf.Min(first, maxFirst);

		for (int k = 0; k < items.Count; ++k)
		{
			UIRecyclingListItem item = items[k];
			int index = first * perLine + k;
			if (index >= dataCount)
			{
				item.index = -1;
				if (item.target != null)
				{
					item.target.SetActive(false);
				}
				continue;
			}

			if (item.target != null && !item.target.activeSelf)
			{
				item.target.SetActive(true);
			}
			if (item.index != index)
			{
				item.index = index;
				if (item.target != null)
				{
					item.target.transform.localPosition = PositionOf(index);
				}
				if (onChangeIndex != null)
				{
					onChangeIndex(item, index);
				}
			}
		}

		lastPosition = transform.localPosition;
		UIPanel p = panel;
		lastClipOffset = p != null ? p.clipOffset : Vector2.zero;
	}

	#endregion

	#region Bounds and moves

	/// <summary>
	/// The bounds of the whole list, the rows not made yet included.
	/// </summary>
	public override Bounds bounds
	{
		get
		{
			int perLine = Mathf.Max(1, itemsPerLine);
			int count = Mathf.Max(1, lines);
			Vector3 half = new Vector3(cellWidth * 0.5f, cellHeight * 0.5f, 0f);
			Vector3 first = startPosition;
			Vector3 last;
			if (vertical)
			{
				last = startPosition + new Vector3((perLine - 1) * cellWidth, -(count - 1) * cellHeight, 0f);
			}
			else
			{
				last = startPosition + new Vector3((count - 1) * cellWidth, -(perLine - 1) * cellHeight, 0f);
			}
			if (dataCount == 0)
			{
				last = first;
			}
			Vector3 min = Vector3.Min(first, last) - half;
			Vector3 max = Vector3.Max(first, last) + half;
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public override void MoveRelative(Vector3 relative)
	{
		base.MoveRelative(relative);
		UpdateRows();
	}

	public override void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		base.SetDragAmount(x, y, updateScrollbars);
		UpdateRows();
	}

	// How far the content must move so that the entry's line comes to the start of the clipped
	// area, kept so that the area stays within the list.
	private Vector3 OffsetTo(int index)
	{
		UIPanel p = panel;
		if (p == null || dataCount == 0)
		{
			return Vector3.zero;
		}
		index = Mathf.Clamp(index, 0, dataCount - 1);
		Vector4 clip = p.finalClipRegion;
		Bounds b = bounds;
		Vector3 row = PositionOf(index);

		if (vertical)
		{
			float viewTop = clip.y + clip.w * 0.5f;
			float viewBottom = clip.y - clip.w * 0.5f;
			float d = viewTop - (row.y + cellHeight * 0.5f);
			float dMin = viewTop - b.max.y;
			float dMax = viewBottom - b.min.y;
			d = dMax < dMin ? dMin : Mathf.Clamp(d, dMin, dMax);
			return new Vector3(0f, d, 0f);
		}
		else
		{
			float viewLeft = clip.x - clip.z * 0.5f;
			float viewRight = clip.x + clip.z * 0.5f;
			float d = viewLeft - (row.x - cellWidth * 0.5f);
			float dMax = viewLeft - b.min.x;
			float dMin = viewRight - b.max.x;
			d = dMin > dMax ? dMax : Mathf.Clamp(d, dMin, dMax);
			return new Vector3(d, 0f, 0f);
		}
	}

	/// <summary>
	/// Shows the entry at the start of the clipped area at once.
	/// </summary>
	public void MoveTo(int index)
	{
		DisableSpring();
		mMomentum = Vector3.zero;
		Vector3 offset = OffsetTo(index);
		if (offset.sqrMagnitude > 0f)
		{
			MoveRelative(offset);
		}
		else
		{
			UpdateRows();
		}
	}

	/// <summary>
	/// Back to the first entry at once.
	/// </summary>
	public void ResetFirstPosition()
	{
		MoveTo(0);
	}

	/// <summary>
	/// Scrolls to show the entry at the start of the clipped area, springing there with the given
	/// strength (float.MaxValue: at once); onFinished runs on arrival.
	/// </summary>
	public void AutoScroll(int index, float strength = 8f, SpringPanel.OnFinished onFinished = null)
	{
		mMomentum = Vector3.zero;
		Vector3 offset = OffsetTo(index);
		if (strength >= float.MaxValue || offset.sqrMagnitude < 0.01f)
		{
			DisableSpring();
			if (offset.sqrMagnitude > 0f)
			{
				MoveRelative(offset);
			}
			if (onFinished != null)
			{
				onFinished();
			}
			return;
		}

		SpringPanel sp = SpringPanel.Begin(gameObject, transform.localPosition + offset, strength);
		sp.onFinished = onFinished;
	}

	/// <summary>
	/// True when the last entry is in the clipped area (or the list needs no scrolling).
	/// </summary>
	public bool IsAtEnd()
	{
		if (dataCount == 0 || !IsNecessaryScrolling)
		{
			return true;
		}
		UIPanel p = panel;
		Vector4 clip = p.finalClipRegion;
		Bounds b = bounds;
		if (vertical)
		{
			return clip.y - clip.w * 0.5f <= b.min.y + 1f;
		}
		return clip.x + clip.z * 0.5f >= b.max.x - 1f;
	}

	#endregion

	void LateUpdate()
	{
		// A spring or another script may have moved the content: give the rows their entries.
		UIPanel p = panel;
		Vector2 clipOffset = p != null ? p.clipOffset : Vector2.zero;
		if (transform.localPosition != lastPosition || clipOffset != lastClipOffset)
		{
			UpdateRows();
		}
	}
}
