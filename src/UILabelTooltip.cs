/*
 * Shows one shared tooltip label that fades in over a target and fades out on request. The first
 * call loads the prefab under the target and caches it, along with its panel, in static fields.
 * Later calls reuse it and move it under the new target when a parent panel was found. Disabling
 * the tooltip destroys it, and OnDestroy clears the statics so that the next call builds a new
 * one.
 */
using UnityEngine;

public class UILabelTooltip : MonoBehaviour {
	static UILabelTooltip _instance;
	static UIPanel _panelCache;
	static UIPanel parentPanel;
	static float _duration = 1.0f;

	[SerializeField]
	protected UILabel label;

	public static void OnTooltipStart(GameObject Target, string desc, float duration = 1.0f)
	{
		if (desc == null)
		{
			desc = string.Empty;
		}

		// parentPanel is looked up for each target, so the depth follows the target's own panel.
		parentPanel = NGUITools.FindInParents<UIPanel>(Target);
		if (_instance == null)
		{
			_instance = GameObjectUtils.AttatchObject<UILabelTooltip>(Target.transform, (GameObject)Resources.Load("Prefabs/UI/UIItems/UILabelToolTip"));
			_panelCache = _instance.GetComponent<UIPanel>();
		}

		if (_instance == null)
		{
			return;
		}

		// Stored so that OnToolTipEnd fades out over the same time.
		_duration = duration;

		// 초기화 해줌
		TweenAlpha.Begin(_instance.gameObject, 0.0f, 0.0f);
		if (parentPanel != null)
		{
			_instance.transform.parent = Target.transform;
			// Draws the tooltip ten depth levels above the target's panel.
			_panelCache.depth = parentPanel.depth + 10;
		}

		_instance.transform.localPosition = Vector3.zero;
		_instance.label.text = desc;
		AdjustPosition();
		TweenAlpha.Begin(_instance.gameObject, duration, 1.0f);
	}

	public static void AdjustPosition()
	{
		Rect screenRect = UICamera.mainCamera.pixelRect;
		// Corners 0 and 2 are the label's bottom-left and top-right, converted to screen pixels.
		Vector3 toolTipPivot = UICamera.mainCamera.WorldToScreenPoint(_instance.label.worldCorners[0]);
		Vector3 toolTipEnd = UICamera.mainCamera.WorldToScreenPoint(_instance.label.worldCorners[2]);

		// If the bottom-left lies left of or below the screen, the label is pinned 20 px from the
		// left edge. If the top-right passes the right or top edge, it is pinned 20 px from the
		// right edge. The second check runs last, so it wins when both apply.
		if (screenRect.position.x > toolTipPivot.x || screenRect.position.y > toolTipPivot.y)
		{
			_instance.label.pivot = UIWidget.Pivot.BottomLeft;

			_instance.label.transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3(20.0f, toolTipPivot.y, toolTipPivot.z));
		}

		if (screenRect.size.x < toolTipEnd.x || screenRect.size.y < toolTipEnd.y)
		{
			_instance.label.pivot = UIWidget.Pivot.BottomRight;

			_instance.label.transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3(screenRect.size.x - 20.0F, toolTipPivot.y, toolTipPivot.z));
		}
	}

	public static void OnToolTipEnd()
	{
		TweenAlpha.Begin(_instance.gameObject, _duration, 0.0f);
	}

	public void OnDestroy()
	{
		_instance = null;
		_panelCache = null;
	}

	void OnDisable()
	{
		Object.Destroy(this.gameObject);
	}
}
