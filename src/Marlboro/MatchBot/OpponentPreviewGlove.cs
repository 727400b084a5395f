using Marlboro.GameItem;
using Marlboro.Replay;
using UnityEngine;

namespace Marlboro.MatchBot
{
	/// <summary>
	/// A boxer's main glove on a match preview: the glove's slot with its look and level, hidden
	/// while the boxer has no main glove (before the league's search finds one).
	/// </summary>
	public class OpponentPreviewGlove : MonoBehaviour
	{
		[SerializeField]
		private UIOpponentGloveListItem mainGlove;

		public void Init(stOpponentData data)
		{
			if (mainGlove == null)
			{
				return;
			}
			GearItem glove = data != null ? data.mainGlove : null;
			GearItemData gloveData = glove != null ? glove.GetItemData<GearItemData>() : null;
			mainGlove.gameObject.SetActive(gloveData != null);
			if (gloveData != null)
			{
				mainGlove.Init(gloveData, glove, null);
			}
		}
	}
}
