using System;
using UnityEngine;

namespace MarlboroRED.Tutorial
{
	// A full-view fade on the fight camera: Fade_Out darkens the view to fadeColor, Fade_In clears it again,
	// each over fadeTime seconds (unscaled, so a paused or slowed fight still fades), then calls back.
	// FightMode.OnContinueRound enables it, fades out, and fades back in from the callback.
	public class ViewFadeEffect : MonoBehaviour
	{
		public float fadeTime = 0.5f;
		public Color fadeColor = Color.black;

		private float _alpha;
		private float _targetAlpha;
		private Action _onEnd;
		private bool _fading;

		// How far the view is covered now, 0 (clear) to 1 (fadeColor).
		public float alpha
		{
			get
			{
				return _alpha;
			}
		}

		public bool isFading
		{
			get
			{
				return _fading;
			}
		}

		// The colour laid over the view this frame.
		public Color currentColor
		{
			get
			{
				return new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeColor.a * _alpha);
			}
		}

		public void FadeEffectStart(FadeEffectType type, Action onEnd)
		{
			_alpha = (type == FadeEffectType.Fade_Out) ? 0.0f : 1.0f;
			_targetAlpha = (type == FadeEffectType.Fade_Out) ? 1.0f : 0.0f;
			_onEnd = onEnd;
			_fading = true;
			if (fadeTime <= 0.0f)
			{
				Finish();
			}
		}

		private void Update()
		{
			if (!_fading)
			{
				return;
			}
			_alpha = Mathf.MoveTowards(_alpha, _targetAlpha, Time.unscaledDeltaTime / fadeTime);
			if (_alpha == _targetAlpha)
			{
				Finish();
			}
		}

		private void Finish()
		{
			_alpha = _targetAlpha;
			_fading = false;
			Action onEnd = _onEnd;
			_onEnd = null;
			if (onEnd != null)
			{
				onEnd();
			}
		}
	}
}
