/*
 * Stacks several UICustomGrid children diagonally. Each grid's parent is moved to where the
 * previous grid ended, then the grid lays itself out. Start only initializes and disables the
 * component, so layout comes from Reposition, either called directly or through repositionNow on
 * the next Update. An empty grid list is filled from the children and laid out a frame later.
 */
using UnityEngine;

/// <summary>
/// Lays out child custom grids one after another.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Parent Custom Grid")]
public class UIParentGrid : UIWidgetContainer
{
	[SerializeField] private UICustomGrid[] _customGrids; 
	public UICustomGrid[] customGrids { get { return _customGrids; } }

    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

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
    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void Start()
    {
        if (!mInitDone) Init();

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

    protected void RefreshCustomGridList()
    {
        // Includes inactive children, in hierarchy order.
        _customGrids = base.GetComponentsInChildren<UICustomGrid>(true);
    }

    /// <summary>
    /// Reposition the grid's contents.
    /// </summary>
    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        if (!mInitDone) Init();

        if (customGrids == null || (customGrids != null && customGrids.Length <= 0))
        {
            RefreshCustomGridList();
            // Re-enables the component so Update retries with the refreshed list next frame; while
            // no grids are found, this repeats every frame.
            repositionNow = true;
            return;
        }

        mReposition = false;
        Transform myTrans = transform;
        Vector3 lastPos = Vector3.zero;

        for (int i = 0, iMax = customGrids.Length; i < iMax; ++i )
        {
            UICustomGrid curGrid = customGrids[i];
            if (curGrid == null) continue;
            
            // The grid's parent transform is what gets placed, not the grid itself.
            curGrid.transform.parent.localPosition = lastPos;
            curGrid.repositionNow = true;
            curGrid.Init();
            curGrid.Reposition();
            lastPos = curGrid.lastPosition;
            // The next start is one cell right and one cell down from the last cell: a last cell
            // at (400, -200) with 200 × 200 cells gives (600, -400).
            lastPos = new Vector3(lastPos.x + curGrid.cellWidth, lastPos.y - curGrid.cellHeight, lastPos.z);
        }
        
        if (mPanel != null) mPanel.ConstrainTargetToBounds(myTrans, true);

        if (onReposition != null) onReposition();
    }
}
