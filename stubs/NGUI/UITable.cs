// Stand-in for NGUI: UITable (lays its children out by their own widgets' sizes, in rows of a number of columns
// (one column if none), going down or up, with padding, aligned in their cells, sorted as set, from its pivot; the
// inactive ones left out while hideInactive; kept within the panel if asked; onReposition runs after).
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
    public enum Direction
    {
        Down,
        Up,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public delegate void OnReposition();

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
    public bool hideInactive = true;
    public bool keepWithinPanel = false;
    public Vector2 padding = Vector2.zero;

    [System.NonSerialized] public OnReposition onReposition;
    [System.NonSerialized] public System.Comparison<Transform> onCustomSort;

    [System.NonSerialized] protected UIPanel mPanel;
    [System.NonSerialized] protected bool mInitDone = false;
    [System.NonSerialized] protected bool mReposition = false;

    // Set true to lay the table out on its next update.
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || (t != null && t.gameObject.activeSelf))
                list.Add(t);
        }
        // With Custom sorting and no onCustomSort, this stub's Sort leaves the children in their
        // order; NGUI's UITable sorts them by name there.
        if (sorting != Sorting.None)
        {
            if (sorting == Sorting.Alphabetic)
                UIGrid.StableSort(list, UIGrid.SortByName);
            else if (sorting == Sorting.Horizontal)
                UIGrid.StableSort(list, UIGrid.SortHorizontal);
            else if (sorting == Sorting.Vertical)
                UIGrid.StableSort(list, UIGrid.SortVertical);
            else if (onCustomSort != null)
                UIGrid.StableSort(list, onCustomSort);
            else
                Sort(list);
        }
        return list;
    }

    // The order of a custom sort with no comparison set: as they are.
    protected virtual void Sort(List<Transform> list)
    {
    }

    protected virtual void Start()
    {
        Init();
        Reposition();
        enabled = false;
    }

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void LateUpdate()
    {
        if (mReposition)
            Reposition();
        enabled = false;
    }

    protected void RepositionVariableSize(List<Transform> children)
    {
        float xOffset = 0;
        float yOffset = 0;
        int rowCount = columns > 0 ? children.Count / columns + 1 : 1;
        int columnCount = columns > 0 ? columns : children.Count;
        Bounds[,] bounds = new Bounds[rowCount, columnCount];
        Bounds[] columnBounds = new Bounds[columnCount];
        Bounds[] rowBounds = new Bounds[rowCount];
        int x = 0;
        int y = 0;
        for (int i = 0, imax = children.Count; i < imax; ++i)
        {
            Transform t = children[i];
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);
            Vector3 scale = t.localScale;
            b.min = Vector3.Scale(b.min, scale);
            b.max = Vector3.Scale(b.max, scale);
            bounds[y, x] = b;
            columnBounds[x].Encapsulate(b);
            rowBounds[y].Encapsulate(b);
            if (++x >= columns && columns > 0)
            {
                x = 0;
                ++y;
            }
        }
        x = 0;
        y = 0;
        Vector2 po = NGUIMath.GetPivotOffset(cellAlignment);
        for (int i = 0, imax = children.Count; i < imax; ++i)
        {
            Transform t = children[i];
            Bounds b = bounds[y, x];
            Bounds column = columnBounds[x];
            Bounds row = rowBounds[y];
            Vector3 pos = t.localPosition;
            pos.x = xOffset + b.extents.x - b.center.x;
            pos.x -= Mathf.Lerp(0f, b.max.x - b.min.x - column.max.x + column.min.x, po.x) - padding.x;
            if (direction == Direction.Down)
            {
                pos.y = -yOffset - b.extents.y - b.center.y;
                pos.y += Mathf.Lerp(b.max.y - b.min.y - row.max.y + row.min.y, 0f, po.y) - padding.y;
            }
            else
            {
                pos.y = yOffset + b.extents.y - b.center.y;
                pos.y -= Mathf.Lerp(0f, b.max.y - b.min.y - row.max.y + row.min.y, po.y) - padding.y;
            }
            xOffset += column.size.x + padding.x * 2f;
            t.localPosition = pos;
            if (++x >= columns && columns > 0)
            {
                x = 0;
                ++y;
                xOffset = 0f;
                yOffset += row.size.y + padding.y * 2f;
            }
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            po = NGUIMath.GetPivotOffset(pivot);
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
            float fx = Mathf.Lerp(0f, b.size.x, po.x);
            float fy = Mathf.Lerp(-b.size.y, 0f, po.y);
            Transform myTrans = transform;
            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform t = myTrans.GetChild(i);
                SpringPosition sp = t.GetComponent<SpringPosition>();
                if (sp != null && sp.enabled)
                {
                    sp.target.x -= fx;
                    sp.target.y -= fy;
                }
                else
                {
                    Vector3 pos = t.localPosition;
                    pos.x -= fx;
                    pos.y -= fy;
                    t.localPosition = pos;
                }
            }
        }
    }

    public virtual void Reposition()
    {
        if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
            Init();
        mReposition = false;
        Transform myTrans = transform;
        List<Transform> ch = GetChildList();
        if (ch.Count > 0)
            RepositionVariableSize(ch);
        if (keepWithinPanel && mPanel != null)
        {
            mPanel.ConstrainTargetToBounds(myTrans, true);
            UIScrollView sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null)
                sv.UpdateScrollbars(true);
        }
        if (onReposition != null)
            onReposition();
    }
}
