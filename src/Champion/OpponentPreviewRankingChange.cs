using UnityEngine;

namespace Champion
{
	/// <summary>
	/// An opponent's tier before and after a match: both tier marks (the style of tier n is the
	/// n-th) and an arrow up, down or none.
	/// </summary>
	public class OpponentPreviewRankingChange : MonoBehaviour
	{
		[SerializeField]
		private Champion.UI.UIWidgetStyleController prevStyle;

		[SerializeField]
		private Champion.UI.UIWidgetStyleController curStyle;

		[SerializeField]
		private GameObject upMark;

		[SerializeField]
		private GameObject downMark;

		[SerializeField]
		private GameObject sameMark;

		public void Set(int prevTier, int tier)
		{
			if (prevStyle != null)
			{
				prevStyle.Select(prevTier - 1);
			}
			if (curStyle != null)
			{
				curStyle.Select(tier - 1);
			}
			// A lower tier number is the higher tier.
			if (upMark != null)
			{
				upMark.SetActive(tier < prevTier);
			}
			if (downMark != null)
			{
				downMark.SetActive(tier > prevTier);
			}
			if (sameMark != null)
			{
				sameMark.SetActive(tier == prevTier);
			}
		}
	}
}
