using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The mark on a glove of the gear list that sits in an equip slot: the main glove's mark for
	/// slot 0, the slot's number for a sub-glove slot. Init sets the slot (and the glove it marks, -1
	/// for whatever the slot holds).
	/// </summary>
	public class UIGloveEquipMark : MonoBehaviour
	{
		[SerializeField]
		private GameObject mainMark;

		[SerializeField]
		private GameObject subMark;

		[SerializeField]
		private UILabel slotLabel;

		public int slotIdx { get; private set; }

		public long gloveSn { get; private set; }

		public void Init(int slot, long sn)
		{
			slotIdx = slot;
			gloveSn = sn;

			bool main = slot == 0;
			if (mainMark != null)
			{
				mainMark.SetActive(main);
			}
			if (subMark != null)
			{
				subMark.SetActive(!main);
			}
			if (slotLabel != null)
			{
				slotLabel.text = main ? string.Empty : slot.ToString();
			}
		}
	}
}
