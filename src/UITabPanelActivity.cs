using UnityEngine;

/// <summary>
/// A panel made of tabs (the panel form of UITabPopupActivity): one tab shown at a time, its tab
/// button checked, the others hidden. Leaving the panel closes the shown tab; the panel starts
/// again from no tab.
/// </summary>
public class UITabPanelActivity : UIPanelActivity
{
	[SerializeField]
	protected TabMenu[] _tabs;

	protected int curTabIdx = -1;

	protected int tabCount
	{
		get { return _tabs != null ? _tabs.Length : 0; }
	}

	protected TabMenu currentTab
	{
		get { return curTabIdx >= 0 && curTabIdx < tabCount ? _tabs[curTabIdx] : null; }
	}

	public int GetCurTabIdx()
	{
		return curTabIdx;
	}

	/// <summary>
	/// Shows the tab at index with the parcel; the tab already shown is left as it is.
	/// </summary>
	public virtual void SetTab(int index, Intent it = null)
	{
		if (index < 0 || index >= tabCount || curTabIdx == index)
		{
			return;
		}

		TabMenu prev = currentTab;
		if (prev != null && prev.TabPanel != null)
		{
			prev.TabPanel.OnLeavePanel();
			prev.TabPanel.gameObject.SetActive(false);
			prev.TabPanel.SetParcel(null);
		}

		for (int i = 0; i < _tabs.Length; i++)
		{
			TabMenu tab = _tabs[i];
			if (i == index)
			{
				curTabIdx = i;
				if (tab.IsTabLinked)
				{
					tab.TabChecked = true;
				}
				if (tab.TabPanel != null)
				{
					tab.TabPanel.gameObject.SetActive(true);
					tab.TabPanel.SetParcel(it);
					tab.TabPanel.OnEnterPanel();
				}
			}
			else
			{
				if (tab.IsTabLinked)
				{
					tab.TabChecked = false;
				}
				if (tab.TabPanel != null)
				{
					tab.TabPanel.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Shows the tab at index with the parcel; when it is already shown it takes the parcel and
	/// refreshes.
	/// </summary>
	public void SetTabEnterRefresh(int index, Intent it)
	{
		if (index == curTabIdx && currentTab != null && currentTab.TabPanel != null)
		{
			currentTab.TabPanel.SetParcel(it);
			currentTab.TabPanel.OnRefresh();
			return;
		}
		SetTab(index, it);
	}

	public override void OnExit()
	{
		base.OnExit();

		TabMenu tab = currentTab;
		if (tab != null && tab.TabPanel != null)
		{
			tab.TabPanel.OnLeavePanel();
			tab.TabPanel.OnClose();
			tab.TabPanel.SetParcel(null);
		}
		curTabIdx = -1;
	}
}
