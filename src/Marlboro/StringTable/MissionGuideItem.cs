using UnityEngine;

namespace Marlboro.StringTable
{
	// The mission box of a tutorial step: what to do (a string id) and how far the player has got (count of max);
	// the done mark shows once the count reaches max.
	public class MissionGuideItem : MonoBehaviour
	{
		public UILabel text;
		public UILabel progress;
		public GameObject doneMark;

		public void SetText(string stringID)
		{
			if (text != null)
			{
				text.text = StringTable.Instance.GetItem(stringID);
			}
		}

		public void SetMission(int count, int max)
		{
			if (progress != null)
			{
				progress.text = string.Format("{0}/{1}", count, max);
			}
			if (doneMark != null)
			{
				doneMark.SetActive(count >= max);
			}
		}
	}
}
