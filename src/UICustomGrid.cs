/*
 * Lays out a component's children in a grid, with per-child cell sizes looked up by child name in
 * customCellInfos. Reposition walks the children, optionally sorted by name, and steps positions
 * by cellWidth and cellHeight. When a named child is followed by a plain one, later cells shift by
 * the named entry's size. Lines wrap after maxPerLine cells. Start lays out once without animation
 * and disables the component; setting repositionNow re-enables it so Update repositions on the
 * next frame. lastPosition keeps the last placed position, which UIParentGrid reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Size override for the cell of the child with exactly this name; an empty name never matches.
/// </summary>
[Serializable]
public class CustomCellInfo
{
	public string name;
	public float cellWidth;
	public float cellHeight;
}

/// <summary>
/// Grid-style table that can be repositioned in real time.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Custom Grid")]
public class UICustomGrid : UIWidgetContainer
{
	[SerializeField] private CustomCellInfo[] customCellInfos; 

    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public Arrangement arrangement;
    /// <summary>
    /// Cells per line before wrapping; zero or less never wraps.
    /// </summary>
    public int maxPerLine;
    public bool hideInactive = true;
    public bool animateSmoothly = false;
    public bool sorted = false;
    public bool keepWithinPanel;

    /// <summary>
    /// Local position of the last child placed; reset at the start of Reposition, so it stays zero
    /// when no child is placed.
    /// </summary>
    public Vector3 lastPosition = Vector3.zero;

    public delegate void OnReposition ();
    public OnReposition onReposition;
    
    /// <summary>
    /// Reposition the grid items next Update() call.
    /// </summary>
    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    protected bool mReposition = false;
    protected UIPanel mPanel;
    protected bool mInitDone = false;

    /// <summary>
    /// Find the parent panel.
    /// </summary>
    public virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    /// <summary>
    /// Positioning should always be done in Start().
    /// </summary>
    protected virtual void Start()
    {
        if (!mInitDone) Init();

        // Switches animation off for the first layout so children snap into place, then restores
        // the setting for later repositions.
        bool smooth = animateSmoothly;
        animateSmoothly = false;
        Reposition();
        animateSmoothly = smooth;
        // Disabled so Update does nothing until repositionNow enables it again.
        enabled = false;
    }

    /// <summary>
    /// Reposition the grid items if needed.
    /// </summary>
    protected virtual void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    static protected int SortByName(Transform a, Transform b)
    {
        // string.Compare orders by the current culture, not ordinally.
        return string.Compare(a.name, b.name);
    }

    /// <summary>
    /// Sort the elements alphabetically.
    /// </summary>

    protected virtual void Sort(List<Transform> list)
    {
        list.Sort(SortByName);
    }

	protected CustomCellInfo GetCustomCellInfo(string targetName)
	{
		if(customCellInfos != null && customCellInfos.Length > 0)
		{
			for (int i = 0; i < customCellInfos.Length; ++i) 
			{
				// Returns the first entry whose non-empty name equals the child's name exactly;
				// any later duplicate is never reached.
				if(!String.IsNullOrEmpty(customCellInfos[i].name) && customCellInfos[i].name.Equals(targetName))
				{
					return customCellInfos[i];
				}
			}
		}

		return null;
	}

    /// <summary>
    /// Reposition the grid's contents.
    /// </summary>

    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        // In play mode, an active grid that has not run Init yet defers the layout to the next
        // Update instead of doing it now.
        if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
        {
            mReposition = true;
            return;
        }
        if (!mInitDone) Init();

        mReposition = false;
        Transform myTrans = transform;
        int x = 0;
        int y = 0;
        float dx = 0f;
        // isValid and customInfo remember that the previous child matched a custom entry, so the
        // next plain child can account for its size.
        bool isValid = false;
		CustomCellInfo customInfo = null;

        lastPosition = Vector3.zero;

        if (sorted)
        {
            List<Transform> list = new List<Transform>();

            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform t = myTrans.GetChild(i);
                if (t)
                {
                    if (!hideInactive || NGUITools.GetActive(t.gameObject))
                    {
                        list.Add(t);
                    }
                }
            }

            Sort(list);

            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                Transform t = list[i];
                if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;

                float depth = t.localPosition.z;
                Vector3 pos = Vector3.zero;

				CustomCellInfo checkInfo = GetCustomCellInfo( t.name );

				if( checkInfo != null )
				{
					isValid = true;
					customInfo = checkInfo;
					// Horizontal puts x along the row and y down the lines; vertical swaps them,
					// and dx adds custom heights downward.
					pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x + dx, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x - dx, depth);
				}
				else if( isValid && customInfo != null )
				{
					isValid = false;

					// Trace with cellWidth 200: A goes at 0 and custom B (width 300) at 200. Plain
					// C adds 300 to dx and undoes one x step, so it lands at 200 × 1 + 300 = 500.
					// Only a plain child right after a custom one applies the size; a custom child
					// after another custom one gets the plain step.
					dx += ( arrangement == Arrangement.Horizontal ) ? customInfo.cellWidth : customInfo.cellHeight; 
					--x;
					pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x + dx, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x - dx, depth);
				}
				else
				{
					pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x + dx, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x - dx, depth);
				}


                // SpringPosition animates the child to pos at strength 15; otherwise the child
                // jumps straight there.
                if (animateSmoothly && Application.isPlaying)
                {
                    SpringPosition.Begin(t.gameObject, pos, 15f);
                }
                else t.localPosition = pos;

                // Wrapping clears the custom offset, so a custom cell that ends a line never
                // shifts the next line.
                if (++x >= maxPerLine && maxPerLine > 0)
                {
                    x = 0;
                    dx = 0f;
                    isValid = false;
                    ++y;
                }

                lastPosition = pos;
            }
        }
        else
        {
            // Unsorted path: same placement rules, in hierarchy order.
            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform t = myTrans.GetChild(i);
                if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;

                float depth = t.localPosition.z;
                Vector3 pos = Vector3.zero;

				CustomCellInfo checkInfo = GetCustomCellInfo( t.name );

				if( checkInfo != null )
				{
					isValid = true;
					customInfo = checkInfo;
					pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x + dx, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x - dx, depth);
				}
				else if( isValid && customInfo != null )
				{
					isValid = false;

					dx += ( arrangement == Arrangement.Horizontal ) ? customInfo.cellWidth : customInfo.cellHeight; 
					--x;
					pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x + dx, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x - dx, depth);
				}
				else
				{
					pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x + dx, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x - dx, depth);
				}


				if (animateSmoothly && Application.isPlaying)
                {
					SpringPosition.Begin(t.gameObject, pos, 15f);
				}
				else t.localPosition = pos;

                if (++x >= maxPerLine && maxPerLine > 0)
                {
                    x = 0;
                    dx = 0f;
                    isValid = false;
                    ++y;
                }

                lastPosition = pos;
            }
        }

        // Constrains the grid transform to the panel bounds after all children are placed.
        if (keepWithinPanel && mPanel != null) mPanel.ConstrainTargetToBounds(myTrans, true);

        if (onReposition != null) onReposition();
    }
}
