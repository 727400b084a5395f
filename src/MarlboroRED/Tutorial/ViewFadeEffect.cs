using System;
using UnityEngine;

namespace MarlboroRED.Tutorial
{
	// Fades the fight view to black (Fade_Out) or back to clear (Fade_In) over the duration, then calls the
	// caller back once. It runs only while enabled; a new fade replaces the one running, and its callback.
	public class ViewFadeEffect : MonoBehaviour
	{
		[SerializeField]
		private float duration = 0.3f;

		// 0: the view shows as it is; 1: the view is covered.
		private float amount;
		private float targetAmount;
		private bool fading;
		private Action onFinished;

		public void FadeEffectStart(FadeEffectType type, Action onFinished)
		{
			targetAmount = type == FadeEffectType.Fade_Out ? 1f : 0f;
			this.onFinished = onFinished;
			fading = true;
			if (duration <= 0f)
			{
				amount = targetAmount;
				Finish();
			}
		}

		private void Update()
		{
			if (!fading)
			{
				return;
			}

			amount = Mathf.MoveTowards(amount, targetAmount, Time.deltaTime / duration);
			if (Mathf.Approximately(amount, targetAmount))
			{
				amount = targetAmount;
				Finish();
			}
		}

		private void Finish()
		{
			fading = false;
			Action callback = onFinished;
			onFinished = null;
			if (callback != null)
			{
				callback();
			}
		}
	}
}
