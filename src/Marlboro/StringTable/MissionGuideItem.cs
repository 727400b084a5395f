using UnityEngine;

namespace Marlboro.StringTable
{
	// A tutorial mission guide: the mission's text (a string id) and how far it has got ("count/max"); the check
	// shows once the count reaches the goal.
	public class MissionGuideItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel _text;

		[SerializeField]
		private UILabel _count;

		[SerializeField]
		private GameObject _complete;

		public void SetText(string stringID)
		{
			if (_text != null)
			{
				_text.text = StringTable.Instance.GetItem(stringID);
			}
		}

		public void SetMission(int count, int max)
		{
			int shown = Mathf.Clamp(count, 0, max);
			if (_count != null)
			{
				_count.text = string.Format("{0}/{1}", shown, max);
			}
			if (_complete != null)
			{
				_complete.SetActive(max > 0 && count >= max);
			}
		}
	}
}
