using System;
using UnityEngine;

namespace Champion
{
	// Kept under the UI root from the loading screen on: when a dynamic font's texture is rebuilt (new glyphs
	// were added to it), every label laid out with the old texture is marked changed so it builds its text again.
	public class RefreshDynamicFontSize : MonoBehaviour
	{
		private void OnEnable()
		{
			Font.textureRebuilt += OnFontTextureRebuilt;
		}

		private void OnDisable()
		{
			Font.textureRebuilt -= OnFontTextureRebuilt;
		}

		private void OnFontTextureRebuilt(Font font)
		{
			UILabel[] labels = UnityEngine.Object.FindObjectsOfType<UILabel>();
			for (int i = 0; i < labels.Length; ++i)
			{
				labels[i].MarkAsChanged();
			}
		}
	}
}
