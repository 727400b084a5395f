/*
 * Shows one buff or debuff entry. Initialization binds a BuffObject, sets the icon and the blue or
 * red frame, and starts a coroutine that copies the buff's normalized remaining time into a slider
 * every 0.2 seconds. Hiding zeroes the scale instead of deactivating the object, so the coroutine
 * keeps running while hidden.
 */
using System.Collections;
using Marlboro;
using Evdebex.Skill;
using UnityEngine;

public class UIBuffItem : MonoBehaviour
{
	[SerializeField] protected UISprite buffIcon;
	[SerializeField] protected UISlider sliderRemainStatus;
	[SerializeField] protected GameObject redDebuff;
	[SerializeField] protected GameObject blueBuff;

	protected BuffObject _baseBuff;
	/// <summary>
	/// Captured in Awake and restored by Show(true); a zero scale is what isHide reads as hidden.
	/// </summary>
	protected Vector3 originalScale;
	protected UIWidget[] widgets;

	public BuffObject baseBuff
	{
		get => _baseBuff;
		protected set { _baseBuff = value; }
	}

	protected bool isHide
	{
		get => transform.localScale == Vector3.zero;
	}

	private void Awake()
	{
		originalScale = transform.localScale;
		widgets = GetComponentsInChildren<UIWidget>();
		blueBuff.SetActive(false);
		redDebuff.SetActive(false);
	}

	private void OnEnable()
	{
		// Unity stops coroutines when the object is disabled, so re-enabling restarts the loop,
		// but only for a shown item whose buff still has time left.
		if (isHide)
			return;

		if (baseBuff == null || baseBuff.RemainTime == 0)
			return;

		RefreshSpriteAlpha();
		StartCoroutine("UpdateRemainTime");
	}

	private void RefreshSpriteAlpha()
	{
		NGUITools.MarkParentAsChanged(gameObject);

		if (widgets != null && widgets.Length > 0)
		{
			for (int i = 0; i < widgets.Length; i++)
			{
				UIWidget widget = widgets[i];

				// Setting alpha to 1 and back leaves the value as it was, but together with
				// Invalidate and UpdateVisibility it makes NGUI redraw each child widget.
				float a = widget.alpha;
				widget.alpha = 1;
				widget.alpha = a;
				widget.Invalidate(true);
				widget.UpdateVisibility(true, true);
			}
		}
	}

	public void Initialization(BuffObject buffData)
	{
		baseBuff = buffData;

		if (buffData.buffItemData.hasIcon)
			buffIcon.spriteName = buffData.buffItemData.IconName;

		if (GetComponent<Animation>() != null && GetComponent<Animation>().clip != null)
			GetComponent<Animation>().clip.SampleAnimation(gameObject, 0f);

		// Any type other than BUFF gets the red debuff frame.
		if (buffData.buffItemData.BuffType == BuffType.BUFF)
		{
			blueBuff.SetActive(true);
			redDebuff.SetActive(false);
		}
		else
		{
			blueBuff.SetActive(false);
			redDebuff.SetActive(true);
		}


		// New items start hidden at scale zero until OnResumeForCutscene shows them.
		Show(false);
		RefreshSpriteAlpha();
		StartCoroutine("UpdateRemainTime");
	}

	protected void Show(bool show)
	{
		transform.localScale = show ? originalScale : Vector3.zero;

		if (show)
		{
			RefreshSpriteAlpha();
			ResetToBegin();
		}
	}

	protected void ResetToBegin()
	{
		if (GetComponent<Animation>() != null && GetComponent<Animation>().clip != null)
		{
			GetComponent<Animation>().clip.SampleAnimation(gameObject, 0f);
			GetComponent<Animation>().Stop();
		}
	}

	public void OnResumeForCutscene()
	{
		if (isHide)
			Show(true);
	}

	IEnumerator UpdateRemainTime()
	{
		ResetToBegin();

		float updateTerm = GameTime.RoundTimeToRealTime(0.1f);
		WaitForSeconds delay = new WaitForSeconds(0.2f);

		while (true)
		{
			if (baseBuff.Duration == 0)
			{
				yield return null;
			}

			sliderRemainStatus.value = baseBuff.RemainTimeNorm;

			yield return delay;
		}
	}

	public void Reset()
	{
		// With no bound buff, a later OnEnable does not restart the coroutine.
		baseBuff = null;
		ResetToBegin();
	}
}
