// Stand-in for NGUI: UIGrid (lays its children out in cells of a fixed size, in rows or columns of at most
// maxPerLine, sorted as set, from its pivot; the inactive ones left out while hideInactive; smoothly by
// SpringPosition if asked; kept within the panel if asked; onReposition runs after).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
        CellSnap,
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

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly = false;
    public bool hideInactive = true;
    public bool keepWithinPanel = false;

    [System.NonSerialized] public OnReposition onReposition;
    [System.NonSerialized] public System.Comparison<Transform> onCustomSort;

    [System.NonSerialized] protected bool mReposition = false;
    [System.NonSerialized] protected UIPanel mPanel;
    [System.NonSerialized] protected bool mInitDone = false;

    // Set true to lay the grid out on its next update.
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

    // The children the grid lays out, in order.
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
        if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
        {
            // Each sort here is stable, so children that compare equal keep their child order;
            // NGUI's grid calls List.Sort, which is not stable, so ties may come out in any order.
            if (sorting == Sorting.Alphabetic)
                StableSort(list, SortByName);
            else if (sorting == Sorting.Horizontal)
                StableSort(list, SortHorizontal);
            else if (sorting == Sorting.Vertical)
                StableSort(list, SortVertical);
            else if (onCustomSort != null)
                StableSort(list, onCustomSort);
            else
                Sort(list);
        }
        return list;
    }

    internal static void StableSort(List<Transform> list, System.Comparison<Transform> comparison)
    {
        List<KeyValuePair<int, Transform>> indexed = new List<KeyValuePair<int, Transform>>();
        for (int i = 0; i < list.Count; i++)
            indexed.Add(new KeyValuePair<int, Transform>(i, list[i]));
        indexed.Sort(delegate(KeyValuePair<int, Transform> a, KeyValuePair<int, Transform> b)
        {
            int c = comparison(a.Value, b.Value);
            return c != 0 ? c : a.Key.CompareTo(b.Key);
        });
        for (int i = 0; i < indexed.Count; i++)
            list[i] = indexed[i].Value;
    }

    /// <summary>
    /// Names are compared ordinally here, so 'Zed' sorts before 'apple'; NGUI's grid uses
    /// string.Compare, which orders by culture.
    /// </summary>
    public static int SortByName(Transform a, Transform b)
    {
        return string.CompareOrdinal(a.name, b.name);
    }

    public static int SortHorizontal(Transform a, Transform b)
    {
        return a.localPosition.x.CompareTo(b.localPosition.x);
    }

    public static int SortVertical(Transform a, Transform b)
    {
        return b.localPosition.y.CompareTo(a.localPosition.y);
    }

    // The order of a custom sort with no comparison set: as they are.
    protected virtual void Sort(List<Transform> list)
    {
    }

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void Start()
    {
        if (!mInitDone)
            Init();
        bool smooth = animateSmoothly;
        animateSmoothly = false;
        Reposition();
        animateSmoothly = smooth;
        enabled = false;
    }

    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    public virtual void Reposition()
    {
        if (Application.isPlaying && !mInitDone && NGUITools.GetActive(gameObject))
            Init();
        mReposition = false;
        ResetPosition(GetChildList());
        if (keepWithinPanel)
            ConstrainWithinPanel();
        if (onReposition != null)
            onReposition();
    }

    public void ConstrainWithinPanel()
    {
        if (mPanel != null)
        {
            mPanel.ConstrainTargetToBounds(transform, true);
            UIScrollView sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null)
                sv.UpdateScrollbars(true);
        }
    }

    protected virtual void ResetPosition(List<Transform> list)
    {
        mReposition = false;
        int x = 0;
        int y = 0;
        int maxX = 0;
        int maxY = 0;
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            Transform t = list[i];
            Vector3 pos = t.localPosition;
            float depth = pos.z;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0)
                    pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0)
                    pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else
            {
                pos = arrangement == Arrangement.Horizontal
                    ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                    : new Vector3(cellWidth * y, -cellHeight * x, depth);
            }
            if (animateSmoothly && Application.isPlaying && (pivot != UIWidget.Pivot.TopLeft || Vector3.SqrMagnitude(t.localPosition - pos) >= 0.0001f))
            {
                SpringPosition sp = SpringPosition.Begin(t.gameObject, pos, 15f);
                sp.updateScrollView = true;
                sp.ignoreTimeScale = true;
            }
            else
            {
                t.localPosition = pos;
            }
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float fx;
            float fy;
            if (arrangement == Arrangement.Horizontal)
            {
                fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
                fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
            }
            else
            {
                fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
                fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
            }
            for (int i = 0; i < list.Count; ++i)
            {
                Transform t = list[i];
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
}
