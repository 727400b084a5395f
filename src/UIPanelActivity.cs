using UnityEngine;

/// <summary>
/// A screen of the game (a panel under the UI root) that UIPanelManager shows one at a time:
/// Show hands it the scene's context (HandleContext) and calls OnEnter; hiding calls OnExit.
/// The scene manager saves its state with Backup when the game leaves the scene, and gives it
/// back with Restore when Back returns to it.
/// </summary>
public class UIPanelActivity : MonoBehaviour, Champion.IBackupable
{
	[SerializeField]
	private string _panelName;

	/// <summary>
	/// The name the panel manager knows it by: the one set on it, else the name of the panel's
	/// object under the panel root (the name it was loaded as).
	/// </summary>
	public string panelName
	{
		get
		{
			if (string.IsNullOrEmpty(_panelName) == false)
			{
				return _panelName;
			}

			Transform t = transform;
			while (t.parent != null && t.parent.CompareTag("PanelRoot") == false && t.parent.GetComponent<UIRoot>() == null)
			{
				t = t.parent;
			}
			return t.gameObject.name;
		}
	}

	/// <summary>
	/// True while the panel is shown.
	/// </summary>
	public bool Show
	{
		get { return gameObject.activeSelf; }
	}

	/// <summary>
	/// The context of the scene the panel is shown in (GameManager.GetContext), before OnEnter.
	/// </summary>
	public virtual void HandleContext(Intent it)
	{
	}

	public virtual void OnEnter()
	{
	}

	public virtual void OnExit()
	{
	}

	/// <summary>
	/// Shows the panel's data again (RefreshCurPanel, or the panel shown a second time).
	/// </summary>
	public virtual void Refresh()
	{
	}

	public virtual Champion.IBackup Backup()
	{
		return null;
	}

	public virtual void Restore(Champion.IBackup backup)
	{
	}
}
