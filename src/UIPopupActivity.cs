/*
 * Base for popup windows kept on the popup stack. It sets the panel depth of itself and its child
 * panels, runs OK and cancel actions supplied through the intent, and keeps input blocked while
 * its opening tweens play. Subclasses implement OnCreate and OnClose. They get OnCreateCompleted
 * once the opening tweens finish, or at Start when there are none.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public abstract class UIPopupActivity : MonoBehaviour
{
	public enum PopupProductionType
	{
		_None,
		_DefaultScaleAnimation,
		_PlayAnimationClip
	}

	public delegate void OnClickAction();

	protected bool _keepWindowAfterOnOk;

	[SerializeField]
	protected bool dontCloseByServer;

	[SerializeField]
	private bool _Duplicatable;

	protected List<Collider> _cachedEventTriggerColliderList;

	protected UIPopupActivity.OnClickAction _onOK = delegate
	{
	};

	protected UIPopupActivity.OnClickAction _onCancel = delegate
	{
	};

	[SerializeField]
	protected UIPopupActivity.PopupProductionType _playProduction = UIPopupActivity.PopupProductionType._DefaultScaleAnimation;

	private UIPanel targetPanel;

	private UIPanel[] childPanels;

	private List<Tween> tweens;

	public string popupName
	{
		get;
		set;
	}

	public bool isShowBackground
	{
		get;
		set;
	}

	public PopupProductionType ProductionType => _playProduction;

	public bool duplicatable => _Duplicatable;

	public int depth
	{
		get
		{
			if (targetPanel != null)
			{
				return targetPanel.depth;
			}
			return 0;
		}
	}

	/// <summary>
	/// True while any opening tween collected at Start has not yet finished.
	/// </summary>
	public bool opening
	{
		get
		{
			if (tweens != null && tweens.Count > 0)
			{
				return true;
			}
			return false;
		}
	}

	public virtual bool backButtonEnable => true;

	public UIPanel Panel => targetPanel;

	private void OnTweenComplete()
	{
		// Drops finished tweens. Input is unblocked and creation completed only once all are done,
		// which matches the single BlockInput call in Start.
		tweens.RemoveAll((Tween p) => !p.IsPlaying());
		if (tweens.Count == 0)
		{
			MonoSingleton<UIPanelManager>.instance.UnblockInput();
			OnCreateCompleted();
		}
	}

	private void Start()
	{
		tweens = DOTween.TweensByTarget(base.gameObject, true);
		if (tweens != null && tweens.Count > 0)
		{
			for (int i = 0; i < tweens.Count; i++)
			{
				Tween tween = tweens[i];
				tween.OnComplete(OnTweenComplete);
			}
			MonoSingleton<UIPanelManager>.instance.BlockInput();
		}
		else
		{
			OnCreateCompleted();
		}
	}

	private void Awake()
	{
		targetPanel = GetComponent<UIPanel>();
		childPanels = GetComponentsInChildren<UIPanel>(includeInactive: true);
	}

	public void Show(bool show)
	{
		if (!(targetPanel == null))
		{
			targetPanel.cachedGameObject.SetActive(show);
		}
	}

	public abstract void OnCreate(Intent it);

	public abstract void OnClose();

	/// <summary>
	/// GetComponentsInChildren also returns this object's own panel, so the loop first sets it to
	/// depth + 1 and the later assignment must restore it to depth. For example, depth 305 gives
	/// the children 306 and the root 305.
	/// </summary>
	public void SetDepth(int depth)
	{
		if (childPanels != null)
		{
			int num = depth + 1;
			for (int i = 0; i < childPanels.Length; i++)
			{
				childPanels[i].depth = num;
			}
		}
		if (targetPanel != null)
		{
			targetPanel.depth = depth;
		}
	}

	protected void SetOnOK(Intent it)
	{
		if (it.Contains("ON_OK"))
		{
			_onOK = (OnClickAction)it["ON_OK"];
		}
	}

	protected void SetOnCancel(Intent it)
	{
		if (it.Contains("ON_CANCEL"))
		{
			_onCancel = (OnClickAction)it["ON_CANCEL"];
		}
	}

	protected void SetPopupDepth(int depth)
	{
		targetPanel.depth = depth;
	}

	public virtual void OnCreateCompleted()
	{
	}

	public virtual void OnUpdate()
	{
	}

	/// <summary>
	/// The popup is popped before the callback runs, so a callback that opens another popup stacks
	/// it above the remaining ones.
	/// </summary>
	public virtual void OnOK()
	{
		if (!_keepWindowAfterOnOk)
		{
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
		}
		if (_onOK != null)
		{
			_onOK();
		}
	}

	public virtual void OnCancel()
	{
		// While a server response is awaited, a popup marked dontCloseByServer ignores cancel
		// entirely.
		if (!dontCloseByServer || !UIWaitResponse.waiting)
		{
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
			if (_onCancel != null)
			{
				_onCancel();
			}
		}
	}

	public virtual Intent Backup()
	{
		return new Intent();
	}
}
