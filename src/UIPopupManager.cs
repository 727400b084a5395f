/*
 * Keeps a stack of open popups under one root. Each popup is created from a cached prefab, given a
 * depth band by its stack position, and shown with a shared dimmed background just below the top
 * popup. ShowPopup pushes and initializes a popup; ClosePopup pops and destroys it, then resets
 * the background for the new top. Init must run before popups are created, since it finds the root
 * and builds the background. Input is blocked while opening animations run, and Back uses this
 * state to consume presses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Champion;
using DG.Tweening;
using UnityEngine;
using Champion.UI;

public class UIPopupManager : MonoSingleton<UIPopupManager>, IPopupController, IBackable
{
	public static string PrefabDir = "Prefabs/UI/popups";

	public GameObject _BackgroundPrefab;

	[SerializeField]
	private AnimationCurve curve;

	private Transform _popupRoot;

	private GameObject background;

	private UIPanel backgroundPanel;

	private Dictionary<string, GameObject> popupPrefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// The top of the stack is the visible popup, and iteration runs from top to bottom.
	/// </summary>
	private Stack<UIPopupActivity> instanceStack = new Stack<UIPopupActivity>();

	private HashSet<UIPopupActivity> animPopups = new HashSet<UIPopupActivity>();

	private const int PopupBaseDepth = 200;

	private const int PopupStartAtBaseDepth = 1000;

	public static float backgroundAlpha = 0.47058824f;

	private bool hideBackground;

	[SerializeField]
	private Vector3 startScale = new Vector3(0.5f, 0.5f, 0.5f);

	[SerializeField]
	private float scaleTime = 0.3f;

	/// <summary>
	/// Depth step between stack levels. At stack count n, the background gets 200 + n*100 and the
	/// top popup 5 more.
	/// </summary>
	private float fade_depth = 100f;

	public bool showing => animPopups.Count > 0;

	public Transform Root => _popupRoot;

	public int Count => instanceStack.Count;

	public bool hasPopup => Count > 0;

	public UIPopupActivity CurPopup
	{
		get
		{
			if (instanceStack.Count == 0)
			{
				return null;
			}
			return instanceStack.Peek();
		}
	}

	public int CurPopupDepth
	{
		get
		{
			if (CurPopup != null)
			{
				UIPanel component = CurPopup.GetComponent<UIPanel>();
				if (component != null)
				{
					return component.depth;
				}
			}
			return 0;
		}
	}

	public event PopupEvent onOpen;

	public event PopupVoidEvent onClose;

	public override void Init()
	{
		// Falls back to the UI main camera when no object is tagged PopupRoot. With neither, or
		// without a background prefab, the root is left unset.
		GameObject gameObject = GameObject.FindGameObjectWithTag("PopupRoot");
		if (gameObject == null)
		{
			Camera mainCamera = UICamera.mainCamera;
			if (mainCamera == null)
			{
				return;
			}
			gameObject = mainCamera.gameObject;
		}
		if (!(_BackgroundPrefab == null))
		{
			_popupRoot = gameObject.transform;
			if (background == null)
			{
				background = GameObjectUtils.AttatchObject(_popupRoot, _BackgroundPrefab);
				backgroundPanel = ((background != null) ? background.GetComponent<UIPanel>() : null);
			}
			ShowBackground(show: false);
		}
	}

	/// <summary>
	/// Forgets the open popups and cached prefabs; the popup GameObjects themselves are not
	/// destroyed here.
	/// </summary>
	public override void OnReset()
	{
		instanceStack.Clear();
		popupPrefabs.Clear();
	}

	private UIPopupActivity CreatePopup(string popupName)
	{
		// Results are cached per name, including failures, so a missing prefab or one lacking a
		// UIPopupActivity is looked up only once and then returns null.
		if (!popupPrefabs.TryGetValue(popupName, out GameObject value))
		{
			string path = $"{PrefabDir}/{popupName}";
			value = ResourceManager.LoadPrefab(path, null);
			if (value != null && value.GetComponent<UIPopupActivity>() == null)
			{
				value = null;
			}
			popupPrefabs.Add(popupName, value);
		}
		if (value == null)
		{
			return null;
		}
		GameObject gameObject = GameObjectUtils.AttatchObject(_popupRoot, value, Vector3.zero);
		if (gameObject != null)
		{
			gameObject.name = popupName;
			return gameObject.GetComponentInChildren<UIPopupActivity>();
		}
		return null;
	}

	public void ShowPopup(PopupInfo popupInfo)
	{
		// Reopening the top popup by name replaces it unless it is duplicatable. This close
		// happens even if creating the new popup then fails.
		if (CurPopup != null && CurPopup.name.Equals(popupInfo.Name) && !CurPopup.duplicatable)
		{
			ClosePopup();
		}
		UIPopupActivity uIPopupActivity = CreatePopup(popupInfo.Name);
		if (!(uIPopupActivity == null))
		{
			uIPopupActivity.popupName = popupInfo.Name;
			uIPopupActivity.isShowBackground = popupInfo.ShowBackground;
			// The depth uses the count before the push. For example, the first popup gets
			// round(1*100 + 5) + 200 = 305, and the second gets 405.
			int num = Mathf.RoundToInt((instanceStack.Count + 1) * fade_depth + 5f) + PopupBaseDepth;
			uIPopupActivity.SetDepth(num);
			instanceStack.Push(uIPopupActivity);
			Intent it = popupInfo.IntentData;
			if (it == null)
			{
				it = new Intent();
			}
			// Called after the push, so the background lands at count*100 + 200 (for example 300),
			// just under the new popup's 305.
			ShowBackground(popupInfo.ShowBackground);
			SoundManager.OnPopupOpen();
			uIPopupActivity.OnCreate(it);
			if (this.onOpen != null)
			{
				this.onOpen(uIPopupActivity);
			}
		}
	}

	[Obsolete("DOTween 만 사용할 예정입니다.")]
	private void ApplyProduction(UIPopupActivity activity, Intent it)
	{
		activity.OnCreate(it);
		switch (activity.ProductionType)
		{
		case UIPopupActivity.PopupProductionType._DefaultScaleAnimation:
			StartCoroutine(PlayPopupTween(activity));
			break;
		case UIPopupActivity.PopupProductionType._PlayAnimationClip:
			StartCoroutine(PlayPopupAnim(activity));
			break;
		default:
			activity.OnCreateCompleted();
			break;
		}
	}

	private IEnumerator PlayPopupTween(UIPopupActivity popup)
	{
		if (popup == null || popup.gameObject == null)
		{
			yield break;
		}
		Transform popupTrans = popup.gameObject.transform;
		// The popup is parked far off-screen at the start scale for one frame before it moves to
		// the centre and scales up.
		popupTrans.localPosition = new Vector3(0f, 5000f, 0f);
		popupTrans.localScale = startScale;
		SetPanelStatic(popup, isStatic: true);
		OnPopupAnimStart(popup);
		yield return new WaitForEndOfFrame();
		popupTrans.localPosition = Vector3.zero;
		// Independent update lets the scale animation run while the time scale is zero. The panels
		// stay static during the tween and are refreshed afterwards.
		popupTrans.DOScale(Vector3.one, scaleTime).SetUpdate(isIndependentUpdate: true).SetDelay(0.1f)
			.SetEase(curve)
			.OnComplete(delegate
			{
				SetPanelStatic(popup, isStatic: false);
				OnPopupAnimEnd(popup);
				RefreshPanels(popup);
			});
	}

	private IEnumerator PlayPopupAnim(UIPopupActivity popup)
	{
		if (popup == null)
		{
			yield break;
		}
		Animation anim = popup.GetComponent<Animation>();
		if (anim != null && anim.clip != null && anim.clip.length > 0f)
		{
			if (anim.isPlaying)
			{
				anim.Stop();
			}
			OnPopupAnimStart(popup);
			anim.Play();
			yield return new WaitForSeconds(anim.clip.length);
			OnPopupAnimEnd(popup);
		}
		else
		{
			popup.OnCreateCompleted();
		}
	}

	private void SetPanelStatic(UIPopupActivity popup, bool isStatic)
	{
		UIPanel[] componentsInChildren = popup.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel uIPanel in componentsInChildren)
		{
			uIPanel.SetDirty();
			uIPanel.widgetsAreStatic = isStatic;
		}
	}

	private void RefreshPanels(UIPopupActivity popup)
	{
		if (!(popup == null))
		{
			UIPanel[] componentsInChildren = popup.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel uIPanel in componentsInChildren)
			{
				uIPanel.SetDirty();
				uIPanel.Refresh();
			}
		}
	}

	/// <summary>
	/// Each start blocks input once and OnPopupAnimEnd unblocks it, so the two calls must stay
	/// paired.
	/// </summary>
	private void OnPopupAnimStart(UIPopupActivity popup)
	{
		if (!(popup == null))
		{
			animPopups.Add(popup);
			MonoSingleton<UIPanelManager>.instance.BlockInput();
		}
	}

	private void OnPopupAnimEnd(UIPopupActivity popup)
	{
		if (!(popup == null))
		{
			animPopups.Remove(popup);
			popup.OnCreateCompleted();
			MonoSingleton<UIPanelManager>.instance.UnblockInput();
		}
	}

	public bool IsShowPopup(string popupName)
	{
		return GetPopupActivity(popupName) != null;
	}

	/// <summary>
	/// Matches the GameObject name, which CreatePopup sets to the popup name, and returns the
	/// topmost match.
	/// </summary>
	public UIPopupActivity GetPopupActivity(string popupName)
	{
		if (instanceStack != null && instanceStack.Count > 0)
		{
			foreach (UIPopupActivity item in instanceStack)
			{
				if (item.name.Equals(popupName))
				{
					return item;
				}
			}
		}
		return null;
	}

	public void ClosePopup()
	{
		if (!hasPopup)
		{
			return;
		}
		PoolExtension.DespawnAll("Etc");
		UIPopupActivity uIPopupActivity = instanceStack.Pop();
		// A popup closed while its Start tweens are still running never reached its own
		// UnblockInput, so the block is balanced here.
		if (uIPopupActivity.opening)
		{
			MonoSingleton<UIPanelManager>.instance.UnblockInput();
		}
		uIPopupActivity.OnClose();
		GameObjectUtils.SafeDestroy(uIPopupActivity.gameObject);
		RefreshBackground();
		if (this.onClose != null)
		{
			this.onClose();
		}
	}

	private void RefreshBackground()
	{
		bool show = false;
		if (hasPopup)
		{
			UIPopupActivity uIPopupActivity = instanceStack.Peek();
			if (uIPopupActivity != null)
			{
				show = uIPopupActivity.isShowBackground;
			}
		}
		ShowBackground(show);
	}

	/// <summary>
	/// Showing takes effect at once and cancels a pending hide. Hiding only sets a flag that Update
	/// applies on the next frame, so closing one popup and opening another in the same frame keeps
	/// the background visible.
	/// </summary>
	private void ShowBackground(bool show)
	{
		if (!(background == null))
		{
			hideBackground = !show;
			if (show)
			{
				background.gameObject.SetActive(show);
				background.transform.localPosition = Vector3.zero;
				backgroundPanel.depth = Mathf.RoundToInt(instanceStack.Count * fade_depth) + PopupBaseDepth;
				backgroundPanel.alpha = backgroundAlpha;
			}
		}
	}

	private void Update()
	{
		if (hideBackground)
		{
			background.gameObject.SetActive(value: false);
			hideBackground = false;
		}
		if (hasPopup)
		{
			CurPopup.OnUpdate();
		}
	}

	/// <summary>
	/// Names are listed top popup first, using the popupName each popup was shown with.
	/// </summary>
	public string[] GetInstancePopupNames()
	{
		string[] array = new string[instanceStack.Count];
		int num = 0;
		foreach (UIPopupActivity item in instanceStack)
		{
			array[num++] = item.popupName;
		}
		return array;
	}

	/// <summary>
	/// Returns true when the press is consumed: always while an opening animation runs, and for any
	/// open popup even if its back button is disabled. It returns false only when no popup is open.
	/// </summary>
	public bool Back()
	{
		if (showing)
		{
			return true;
		}
		if (CurPopup == null)
		{
			return false;
		}
		if (CurPopup.backButtonEnable)
		{
			CurPopup.OnCancel();
		}
		return true;
	}

	/// <summary>
	/// Registers with the UI manager when it is available, and unregisters on destroy.
	/// </summary>
	private void Awake()
	{
		if (Champion.UI.UIManager.available)
		{
			Champion.UI.UIManager.instance.Add(this);
		}
	}

	private void OnDestroy()
	{
		if (Champion.UI.UIManager.available)
		{
			Champion.UI.UIManager.instance.Remove(this);
		}
	}
}
