using UnityEngine;

namespace Text
{
	/// <summary>
	/// Gives a picture widget the size that shows its texture whole within the size set on the
	/// resizer (a loading picture of any aspect): ForceResize fits it again after the texture
	/// changed.
	/// </summary>
	[RequireComponent(typeof(UITexture))]
	public class UIWidgetResizer : MonoBehaviour
	{
		[SerializeField]
		private int maxWidth = 1280;

		[SerializeField]
		private int maxHeight = 720;

		/// <summary>
		/// Fill the area (cropping by the panel) instead of fitting within it.
		/// </summary>
		[SerializeField]
		private bool fill = false;

		public void ForceResize()
		{
			UITexture widget = GetComponent<UITexture>();
			if (widget == null || widget.mainTexture == null || widget.mainTexture.width <= 0 || widget.mainTexture.height <= 0)
			{
				return;
			}
			float aspect = (float)widget.mainTexture.width / widget.mainTexture.height;
			float areaAspect = (float)maxWidth / maxHeight;
			bool byWidth = fill ? aspect < areaAspect : aspect >= areaAspect;
			if (byWidth)
			{
				widget.width = maxWidth;
				widget.height = Mathf.RoundToInt(maxWidth / aspect);
			}
			else
			{
				widget.height = maxHeight;
				widget.width = Mathf.RoundToInt(maxHeight * aspect);
			}
		}
	}
}
